/*
 * Checks a report XML file of one of four types and gathers the problems it finds into two shared
 * error sets, while reporting percentage progress through a counter and two events.
 * LoadXsdConfigurations must run first: it decrypts the newest versioned configuration file and
 * reads XSD entries and generic-term business rules. SetXmlPath and SetXmlFileType then set the
 * input. Validate, run from a BackgroundWorker, hash-checks the XSD, strips the inline xs: schema
 * lines into a temp file and compares them with the expected schema, validates the rest against
 * the XSD, then runs special-character and business-rule checks. Other helpers split files by
 * Table element, recombine parts with the schema re-inserted, and repair special characters. All
 * state is static and shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security;
using System.ComponentModel;


namespace SelvoZa
{
	/// <summary>
	/// Every field is static, so one call sequence sets state that later calls read. Validate
	/// clears the progress counter and both error sets at its start, so results from a previous run
	/// stay readable until the next Validate begins.
	/// </summary>
	static class XmlValidator
	{
		/// <summary>
		/// Set only by SetXmlFileType. Its default value is 0, which matches no FileTypes member,
		/// so every switch on it does nothing until a type is set.
		/// </summary>
		private static FileTypes fileType;
		/// <summary>
		/// Document that the checks run on. Validate loads it from the stripped temp file with line
		/// info, so element line numbers count from that file and need linesToSkip added.
		/// SplitXmlFile and SplitXmlFileNoFiles also replace it with the file they split.
		/// </summary>
		private static XDocument xdoc;
		/// <summary>
		/// Numbering starts at 1, so the zero default of the fileType field is not a valid type.
		/// </summary>
		internal enum FileTypes
		{
			CTR = 1,
			EFTIN,
			EFTOUT,
			CTR_SB
		}
		/// <summary>
		/// Table total used by ValidateXdocArray to scale progress; Validate uses its own local of
		/// the same name.
		/// </summary>
		private static int totalTableCount;

		/// <summary>
		/// One XsdFile entry of the decrypted configuration: the type text matched with Contains,
		/// the schema path, a version and the expected MD5 hex of the schema file.
		/// </summary>
		private struct XsdConfig
		{
			public string fileType
			{
				get; set;
			}

			public string fileName
			{
				get; set;
			}

			public string version
			{
				get; set;
			}

			public string hashcode
			{
				get; set;
			}
		}
		/// <summary>
		/// One rule element from the configuration's BusinessRules section. fieldValue is a generic
		/// term that a field must not equal after trimming and lower-casing.
		/// </summary>
		private struct XsdConfigBusRule
		{
			public string fileType;
			public string fieldName;
			public string fieldValue;
		}
		/// <summary>
		/// Pairs a configuration file path with the version number parsed from its name. CompareTo
		/// orders by Value, so Max() over a set of these returns the highest version.
		/// </summary>
		private struct XsdConifigMatch : IComparable<XsdConifigMatch>
		{
			public XsdConifigMatch(float value) : this()
			{
				Value = value;
			}

			public string FileName
			{
				get; set;
			}

			public float Value
			{
				get; set;
			}

			public int CompareTo(XsdConifigMatch other)
			{
				return Value.CompareTo(other.Value);
			}
		}
		//Configuraiton Constants

		private static string fileNameXsdKeys = "XSD_Configurations.txt";
		/// <summary>
		/// Decrypts the configuration text in LoadXsdConfigurations and encrypts it in
		/// CreateXsdConfigurationFile.
		/// </summary>
		private static Encryptor encryptor = new Encryptor("CONFIG_ENCRYPTION_KEY");

		/// <summary>
		/// Path of the report to check. SetXmlPath sets it, and it must be set before Validate or
		/// GetValidFileMd5HashCode runs.
		/// </summary>
		private static string xmlFile;
		/// <summary>
		/// Schema path and expected hash, both filled by SetXsdFile from the configuration entry
		/// for the current file type.
		/// </summary>
		private static string schemaFileName;
		/// <summary>
		/// Compared with a freshly computed MD5 by FileHashCodeMatch before the schema is used.
		/// </summary>
		private static string schemaFileHash;
		private static string schemaNamespace = "";

		//Private Variables
		private static XDocument xsdKeysFile;

		//Inline Schema Checking - begin
		private static int linesToSkip;
		/// <summary>
		/// Lines of the input that contain neither "&lt;xs:" nor "&lt;/xs:". linesToSkip holds how
		/// many lines were removed. The validation event handler indexes this list to quote the
		/// offending line.
		/// </summary>
		private static List<string> linesToKeep;
		/// <summary>
		/// The removed inline-schema lines in file order, compared one by one with the expected
		/// array for the file type.
		/// </summary>
		private static List<string> InlineSchema;

		/// <summary>
		/// Expected inline schema for CTR files, one entry per line. Validate compares it after
		/// trimming both sides, so indentation does not matter but any other difference does.
		/// CombineXmlFiles writes these lines back into merged output.
		/// </summary>
		private static string[] inlineSchemaCTR = new string[]
		{
			"<xs:schema id=\"NewDataSet\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">",
			"<xs:element name=\"NewDataSet\" msdata:IsDataSet=\"true\" msdata:UseCurrentLocale=\"true\">",
			"<xs:complexType>",
			"<xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\">",
			"<xs:element name=\"Table\">",
			"<xs:complexType>",
			"<xs:sequence>",
			"<xs:element name=\"BankCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"BranchCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"BranchName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AccNumber\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueDate\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CurCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Amount\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"CrDr\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AccType\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"TxnNature\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CusFirstName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CusLastName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AddressLine1\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AddressLine2\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AddressLine3\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"IDNumber\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Tel\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Fax\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"EMail\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"RiskRating\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"BusinessType\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CusType\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AccStatus\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Nationality\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"TranReference\" type=\"xs:string\" minOccurs=\"0\" />",
			"</xs:sequence>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:choice>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:schema>"
		};

		/// <summary>
		/// Expected inline schema for EFTIN files. Unlike the CTR schemas, BankCode and ValueDate
		/// are typed xs:double here.
		/// </summary>
		private static string[] inlineSchemaEFTIN = new string[]
		{
			"<xs:schema id=\"NewDataSet\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">",
			"<xs:element name=\"NewDataSet\" msdata:IsDataSet=\"true\" msdata:UseCurrentLocale=\"true\">",
			"<xs:complexType>",
			"<xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\">",
			"<xs:element name=\"Table\">",
			"<xs:complexType>",
			"<xs:sequence>",
			"<xs:element name=\"BankCode\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueDate\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueFCY\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"Curcode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueRs\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"TxnDetails\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderAddress\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderBusiness\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderBankBIC\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderBankName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderBankAddress\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverBank\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverAccNo\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverID\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverAddress1\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverAddress2\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverAddress3\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverBusiness\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"TranReference\" type=\"xs:string\" minOccurs=\"0\" />",
			"</xs:sequence>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:choice>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:schema>"
		};

		/// <summary>
		/// Expected inline schema for EFTOUT files. It has the same leading fields as EFTIN, but
		/// sender account, ID and three address lines, and a single receiver address.
		/// </summary>
		private static string[] inlineSchemaEFTOUT = new string[]
		{
			"<xs:schema id=\"NewDataSet\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">",
			"<xs:element name=\"NewDataSet\" msdata:IsDataSet=\"true\" msdata:UseCurrentLocale=\"true\">",
			"<xs:complexType>",
			"<xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\">",
			"<xs:element name=\"Table\">",
			"<xs:complexType>",
			"<xs:sequence>",
			"<xs:element name=\"BankCode\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueDate\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueFCY\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"Curcode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueRs\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"TxnDetails\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderAccNo\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderID\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderAddress1\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderAddress2\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderAddress3\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"SenderBusiness\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverAccNo\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverAddress\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverBankName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ReceiverBankBIC\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"TranReference\" type=\"xs:string\" minOccurs=\"0\" />",
			"</xs:sequence>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:choice>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:schema>"
		};

		/// <summary>
		/// Expected inline schema for CTR_SB files. It matches the CTR list line for line and adds
		/// Quantity and ShareCode before the closing tags.
		/// </summary>
		private static string[] inlineSchemaCTR_SB = new string[]
		{
			"<xs:schema id=\"NewDataSet\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">",
			"<xs:element name=\"NewDataSet\" msdata:IsDataSet=\"true\" msdata:UseCurrentLocale=\"true\">",
			"<xs:complexType>",
			"<xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\">",
			"<xs:element name=\"Table\">",
			"<xs:complexType>",
			"<xs:sequence>",
			"<xs:element name=\"BankCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"BranchCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"BranchName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AccNumber\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"ValueDate\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CurCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Amount\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"CrDr\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AccType\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"TxnNature\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CusFirstName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CusLastName\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AddressLine1\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AddressLine2\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AddressLine3\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"IDNumber\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Tel\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Fax\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"EMail\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"RiskRating\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"BusinessType\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"CusType\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"AccStatus\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Nationality\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"TranReference\" type=\"xs:string\" minOccurs=\"0\" />",
			"<xs:element name=\"Quantity\" type=\"xs:double\" minOccurs=\"0\" />",
			"<xs:element name=\"ShareCode\" type=\"xs:string\" minOccurs=\"0\" />",
			"</xs:sequence>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:choice>",
			"</xs:complexType>",
			"</xs:element>",
			"</xs:schema>"
		};
		//Inline Schema Checking - end

		//Counters
		private static int instCode = 0;
		/// <summary>
		/// instCode, year, month and half keep the last values accepted by SetInstitutionCode and
		/// SetReportingPeriod. The business-rule checks read them.
		/// </summary>
		private static int year = 0;
		private static int month = 0;
		private static int half = 0;
		/// <summary>
		/// Reporting window as yyyymmdd integers. ValidateCommonBusRules compares ValueDate values
		/// against this range, inclusive at both ends.
		/// </summary>
		private static int startDate = 0;
		private static int endDate = 0;
		/// <summary>
		/// Counts lines containing "&lt;Table&gt;", not elements, so two Table start tags on one
		/// line count as one record.
		/// </summary>
		private static int recordCount = 0;
		/// <summary>
		/// Field name to regex pattern, read from the schema's pattern facets. The event handler
		/// uses it to locate invalid characters in a failed value.
		/// </summary>
		private static IDictionary<string, string> xsdPatterns;
		/// <summary>
		/// End line of the last Table read in a chunk. ValidateXdocArray uses it to carry line
		/// offsets into the next chunk.
		/// </summary>
		private static int lineInfo = 0;
		/// <summary>
		/// Running Table count across all chunks in ValidateXdocArray.
		/// </summary>
		private static int tabCount = 0;


		//Background Worker Variables
		private static BackgroundWorker backgroundWorker;
		/// <summary>
		/// Both are captured by Validate. SetProgress reads the worker's CancellationPending and
		/// sets Cancel on these args, so SetProgress needs Validate to have stored them first.
		/// </summary>
		private static DoWorkEventArgs doWorkEventArgs;

		//Progress Variables
		private static int valProTotal = 100;
		/// <summary>
		/// Holds the current percentage, from 0 up to valProTotal. SetProgress resets it and adds
		/// the new value, so it stores an absolute figure rather than a running sum of steps.
		/// </summary>
		private static int valProCounter = 0;
		/// <summary>
		/// Guards changes to valProCounter and the events raised inside ValidationCounterAdd.
		/// </summary>
		private static readonly object lockValProCounter = new object();

		//Validation Rules
		private static List<XsdConfig> xsdConfigs = new List<XsdConfig>();
		/// <summary>
		/// Both lists are rebuilt from scratch by each LoadXsdConfigurations call and keep the
		/// document order of the configuration file.
		/// </summary>
		private static List<XsdConfigBusRule> xsdConfigBusRules = new List<XsdConfigBusRule>();


		//Validation Error Lists
		private static HashSet<XmlError> xmlErrorListStrHash = new HashSet<XmlError>();
		/// <summary>
		/// The first set holds detailed XmlError records; the second holds short summary messages.
		/// Being hash sets, identical entries collapse: two XmlError values with equal type, line,
		/// message and code count once.
		/// </summary>
		private static HashSet<string> xmlErrorListHash = new HashSet<string>();
		private static readonly object lockxmlErrorListStr = new object();
		private static readonly object lockxmlErrorList = new object();
		//Lock for progress update
		private static readonly object lockIsProgressUpdating = new object();

		/// <summary>
		/// While this flag is true, the Table-reading loops skip their progress updates. Access
		/// goes through the property below, which locks on its own object.
		/// </summary>
		private static bool isProgressUpdating = false;
		internal static bool IsProgressUpdating
		{
			get
			{
				lock (lockIsProgressUpdating)
				{
					return isProgressUpdating;
				}
			}
			set
			{
				lock (lockIsProgressUpdating)
				{
					isProgressUpdating = value;
				}
			}
		}

		/// <summary>
		/// Category stored with each detailed error. ValidateSplChars uses SPL, the business-rule
		/// checks use BSR, and the schema and inline-schema checks use VAL.
		/// </summary>
		internal enum ErrorType
		{
			[Description("SPL")]
			SPL,
			[Description("BSR")]
			BSR,
			[Description("VAL")]
			VAL
		}

		/// <summary>
		/// One detailed error: its category, the line in the original file, the message, and the
		/// offending text or element markup in errorCode.
		/// </summary>
		internal struct XmlError
		{
			 public ErrorType errorType;
			 public int errorLineNumber;
			 public string errorMessage;
			 public string errorCode;
		}

		/// <summary>
		/// Raised with a null sender from ValidationCounterAdd, on whichever thread called it.
		/// Inside Validate that is the BackgroundWorker's thread.
		/// </summary>
		internal static event EventHandler CounterIncreased;
		internal static event EventHandler CounterReachedLimit;

		/// <summary>
		/// Formats a character's UTF-16 code as four uppercase hex digits, e.g. 'é' (233) gives
		/// "U+00E9".
		/// </summary>
		private static string GetEscapeSequence(char c)
		{
			return "U+" + ((int)c).ToString("X4");
		}

		/// <summary>
		/// Number of Table lines counted by the last Validate run.
		/// </summary>
		internal static int GetRecordCount()
		{
			return recordCount;
		}

		/// <summary>
		/// Reads the counter without taking its lock; it is used only to put the percentage into a
		/// failure message.
		/// </summary>
		private static int GetValidationCounter()
		{
			return valProCounter;
		}

		/// <summary>
		/// Accepts codes from 10 to 9999 inclusive and throws NewException otherwise, leaving the
		/// previous code in place.
		/// </summary>
		private static void SetInstitutionCode(int institutionCode)
		{
			if (institutionCode < 10 || institutionCode > 9999)
			{
				throw new NewException(string.Format("Invalid Institution Code"));
			}
			instCode = institutionCode;
		}

		/// <summary>
		/// Checks and stores year, month and half in that order. A later check that fails leaves
		/// the earlier values already stored; for example, a bad month leaves the new year set.
		/// </summary>
		private static void SetReportingPeriod(int reportingYear, int reportingMonth, int reportingHalf)
		{
			if (reportingYear < 2015 || reportingYear > 2100)
			{
				throw new NewException(string.Format("Invalid Reporting Year"));
			}
			year = reportingYear;
			if (reportingMonth < 1 || reportingMonth > 12)
			{
				throw new NewException(string.Format("Invalid Reporting Month"));
			}
			month = reportingMonth;
			if (reportingHalf < 1 || reportingHalf > 3)
			{
				throw new NewException(string.Format("Invalid Reporting Half"));
			}
			half = reportingHalf;

			// Builds yyyymmdd by joining the year, a two-digit month and a day, e.g. 2023, 2, half
			// 2 gives "2023"+"02"+"16" = 20230216 to 20230228. Half 1 covers days 1 to 15, and
			// half 3 covers the whole month.
			switch (half)
			{
				case 1:
					startDate = Convert.ToInt32(year + string.Format("{0:00}", month) + "01");
					endDate = Convert.ToInt32(year + string.Format("{0:00}", month) + "15");
					break;
				case 2:
					startDate = Convert.ToInt32(year + string.Format("{0:00}", month) + "16");
					// DaysInMonth accounts for leap years, so February 2024 ends at 20240229.
					endDate = Convert.ToInt32(year + string.Format("{0:00}", month) + DateTime.DaysInMonth(year, month));
					break;
				case 3:
					startDate = Convert.ToInt32(year + string.Format("{0:00}", month) + "01");
					endDate = Convert.ToInt32(year + string.Format("{0:00}", month) + DateTime.DaysInMonth(year, month));
					break;
			}
		}

		//Additional methods
		internal static string Md5HashCode(string filename)
		{
			// Hashes the whole file stream with MD5. The three common open failures are rethrown
			// as NewException naming the file; any other exception passes through unchanged.
			try
			{
				using (var md5 = MD5.Create())
				{
					using (var stream = File.OpenRead(filename))
					{
						// BitConverter gives "AB-CD-..."; removing the dashes leaves 32 uppercase
						// hex characters.
						return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
					}
				}
			}
			catch (IOException ioe)
			{
				throw new NewException(string.Format("MD5 Hash Error: An I/O error occurred while opening the {0} file. {1}", filename, ioe.Message), ioe.InnerException);
			}
			catch (UnauthorizedAccessException unae)
			{
				throw new NewException(string.Format("MD5 Hash Error: An Unauthorized Access error occurred while opening the {0} file. {1}", filename, unae.Message), unae.InnerException);
			}
			catch (SecurityException se)
			{
				throw new NewException(string.Format("MD5 Hash Error: Does not have required permission to open {0} file. {1}", filename, se.Message), se.InnerException);
			}
		}

		/// <summary>
		/// string.Equals is ordinal and case-sensitive, so the configured hash must be in the same
		/// uppercase hex that Md5HashCode returns.
		/// </summary>
		private static bool FileHashCodeMatch(string hash, string file)
		{
			if (!string.Equals(hash, Md5HashCode(file)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds a summary message, locking on the set itself. A message already present is ignored.
		/// </summary>
		private static void XmlErrorListAdd(string errorMessage)
		{
			lock (XmlValidator.xmlErrorListHash)
			{
				xmlErrorListHash.Add(errorMessage);
			}
		}

		/// <summary>
		/// Adds a detailed error, locking on that set instance.
		/// </summary>
		private static void XmlErrorListStrAdd(XmlError xmlError)
		{
			lock (XmlValidator.xmlErrorListStrHash)
			{
				xmlErrorListStrHash.Add(xmlError);
			}
		}

		/// <summary>
		/// Scans each line of the stripped file for characters that need escaping or replacing, and
		/// logs an SPL error per problem per line. It moves progress from about 50 to 59 as it
		/// goes.
		/// </summary>
		private static void ValidateSplChars(string[] xmlLines)
		{


			// Printable ASCII only: space (0x20) through tilde (0x7E).
			Regex asciiAcceptable = new Regex("^[ -~]*$");


			// An ampersand that does not start &apos;, &quot;, &gt;, &lt;, &amp; or a numeric
			// reference, e.g. "A & B" is flagged but "&amp;" and "&#38;" are not.
			Regex xmlUnacceptable = new Regex("&(?!(?:apos|quot|[gl]t|amp);|#)");//new regex for & check

			// Curly single quotes, straight apostrophes and the &apos; entity are all reported.
			Regex xmlquoteSrt = new Regex("‘|’|'|&apos;");

			// Matches a start tag, its value and an end tag on one line. Tag names are letters and
			// the digits 1 to 3 with no attributes, so only simple one-line elements are checked
			// for value characters.
			Regex xmlValueRegex = new Regex(@"(?<spaces>\s*)(?<startTag><[A-Za-z1-3]+>)(?<value>.*)(?<endTag><\/[A-Za-z1-3]+>)");

			// These three only run against the captured element value, so quotes and angle
			// brackets in markup outside a value are not flagged.
			Regex doubleQuoteSpl = new Regex("\"|“|”");
			Regex tagRight = new Regex(">");
			Regex tagLeft = new Regex("<");




			for (int i = 0; i < xmlLines.Count(); i++)
			{


				// Empty lines are skipped but still count towards the loop index and the progress
				// fraction.
				if (xmlLines[i] != string.Empty)
				{
					// The whole-line test trims first, so a tab or other whitespace at either end
					// passes, while a tab inside the line fails.
					Match asciiAcceptableMatch = asciiAcceptable.Match(xmlLines[i].Trim());
					Match xmlUnacceptableMatch = xmlUnacceptable.Match(xmlLines[i]);
					Match xmlquoteSrtMatch = xmlquoteSrt.Match(xmlLines[i]);
					Match tagRtMatch, tagLtMatch;

					// Maps the zero-based index in the stripped lines to a one-based line in the
					// original by adding the removed schema-line count, e.g. index 0 with 38
					// skipped gives 39.
					int lineOfError = (i + linesToSkip) + 1;
					string messageToLog;

					if (xmlUnacceptableMatch.Success)
					{
						messageToLog = string.Format("Validation Error: Replace & with &amp; .");
						XmlErrorListAdd(messageToLog);
						XmlErrorListStrAdd(new XmlError
						{
							errorType = ErrorType.SPL,
							errorLineNumber = lineOfError,
							errorMessage = messageToLog,
							errorCode = xmlLines[i]
						});
					}
					if (xmlquoteSrtMatch.Success)
					{
						messageToLog = string.Format("Validation Error: Replace ' with ' '(space) .");
						XmlErrorListAdd(messageToLog);
						XmlErrorListStrAdd(new XmlError
						{
							errorType = ErrorType.SPL,
							errorLineNumber = lineOfError,
							errorMessage = messageToLog,
							errorCode = xmlLines[i]
						});
					}
					// Lists each offending character of the untrimmed line with its code, so
					// leading or trailing tabs also appear in the list once some other character
					// has failed the trimmed test.
					if (!asciiAcceptableMatch.Success)
					{
						String unacceptableChars = "";
						foreach (char c in xmlLines[i].ToCharArray())
						{
							if (!asciiAcceptable.Match(c.ToString()).Success)
							{
								unacceptableChars += c.ToString() + ", Unicode: " + GetEscapeSequence(c) + "; ";
							}
						}
						messageToLog = string.Format("Validation Error: Unacceptable ASCII characters (acceptable ASCII Range: DEC:32-126, UNICODE range: U+0020 - U+007E), they are {0}", unacceptableChars);
						// The summary omits the character list so all lines with this problem
						// collapse to one summary entry; the detail keeps the list.
						XmlErrorListAdd(string.Format("Validation Error: Unacceptable ASCII characters (acceptable ASCII Range: DEC:32-126, UNICODE range: U+0020 - U+007E)"));
						XmlErrorListStrAdd(new XmlError
						{
							errorType = ErrorType.SPL,
							errorLineNumber = lineOfError,
							errorMessage = messageToLog,
							errorCode = xmlLines[i]
						});
					}

					// Groups["value"] only succeeds when the line has a simple
					// start-tag/value/end-tag shape.
					GroupCollection nodeValues = xmlValueRegex.Match(xmlLines[i]).Groups;
					if (nodeValues["value"].Success)
					{
						string xmlValue = nodeValues["value"].Value;

						Match doubleQuoteMatchLt = doubleQuoteSpl.Match(xmlValue);
						tagRtMatch = tagRight.Match(xmlValue);
						tagLtMatch = tagLeft.Match(xmlValue);

						if (doubleQuoteMatchLt.Success)
						{
							messageToLog = string.Format("Validation Error: Replace \" with &quot; .");
							XmlErrorListAdd(messageToLog);
							XmlErrorListStrAdd(new XmlError
							{
								errorType = ErrorType.SPL,
								errorLineNumber = lineOfError,
								errorMessage = messageToLog,
								errorCode = xmlLines[i]
							});
						}
						if (tagRtMatch.Success)
						{
							messageToLog = string.Format("Validation Error: Replace > with &gt; .");
							XmlErrorListAdd(messageToLog);
							XmlErrorListStrAdd(new XmlError
							{
								errorType = ErrorType.SPL,
								errorLineNumber = lineOfError,
								errorMessage = messageToLog,
								errorCode = xmlLines[i]
							});
						}
						if (tagLtMatch.Success)
						{
							messageToLog = string.Format("Validation Error: Replace < with &lt; .");
							XmlErrorListAdd(messageToLog);
							XmlErrorListStrAdd(new XmlError
							{
								errorType = ErrorType.SPL,
								errorLineNumber = lineOfError,
								errorMessage = messageToLog,
								errorCode = xmlLines[i]
							});
						}

					}
				}

				// Spreads nine points over the lines, e.g. with 200 lines, index 99 gives
				// 100*9/200 + 50 = 54. SetProgress ignores any value not above the current
				// counter.
				if (xmlLines.Count() > 0 && i < xmlLines.Count())
				{
					SetProgress(((i + 1) * 9 / xmlLines.Count()) + 50);
				}
			}
			// Leaves progress at 59 even when there were no lines.
			SetProgress(59);
		}

		/// <summary>
		/// Runs the business rules on xdoc. It first checks configured generic terms, then
		/// institution code, then value date, then the per-type address and amount rules, moving
		/// progress from 60 to 99. Each failure adds a BSR error with the element's line shifted by
		/// linesToSkip.
		/// </summary>
		private static void ValidateCommonBusRules()
		{
			//Search bus rule list for common bus rules
			string filetype = "";
			// Maps the enum to the text used to select configured rules; an unset type leaves it
			// empty.
			switch (fileType)
			{
				case FileTypes.CTR:
					filetype = "CTR";
					break;
				case FileTypes.EFTIN:
					filetype = "EFTIN";
					break;
				case FileTypes.EFTOUT:
					filetype = "EFTOUT";
					break;
				case FileTypes.CTR_SB:
					filetype = "CTR_SB";
					break;
			}

			// With no Table elements, for example after a load failure left xdoc empty, only a
			// summary message is added and no rule runs.
			if (xdoc.Descendants("Table").Count() == 0)
			{
				XmlErrorListAdd("Business rule validations were not executed as xml file is invalid");               
				return;
			}

			// Check each row for general terms
			List<XElement> genericTermRecords = new List<XElement>();
			// Takes one rule per distinct field name among rules whose fileType contains the
			// current type text. Because Contains is used, "CTR" also selects rules written for
			// "CTR_SB".
			foreach (XsdConfigBusRule xcon in (from x in xsdConfigBusRules where x.fileType.Contains(filetype) group x by new { x.fieldName } into xg select xg.First()))
			{
				// Keeps each Table child of that name whose trimmed, lower-cased value equals any
				// configured term for that field. Rule values are only trimmed, so they must be
				// written in lower case to ever match.
				List<XElement> xecords = xdoc.Descendants("Table").Elements(xcon.fieldName).Where(d => xsdConfigBusRules.Where(x => x.fileType.Contains(filetype) && x.fieldName.Contains(xcon.fieldName)).Select(o => o.fieldValue).Contains(d.Value.Trim().ToLower())).ToList();
				if (!xecords.Equals(null))
				{
					genericTermRecords.AddRange(xecords);
				}
			}
			SetProgress(60);
			if (!genericTermRecords.Equals(null))
			{
				if (genericTermRecords.Count > 0)
				{
					// Updates progress every progressStep records across 19 points, e.g. 25
					// records give 1 + 6 = 7. The updates fall after the 7th, 14th and 21st record
					// at 65, 70 and 75.
					int progressStep = (genericTermRecords.Count / 19) + (genericTermRecords.Count % 19);
					int a = 0;
					int b = 0;
					foreach (XElement rec in genericTermRecords)
					{
						int x = ((IXmlLineInfo)rec).HasLineInfo() ? ((IXmlLineInfo)rec).LineNumber : -1;
						x = x + linesToSkip;
						string MessageToLog = string.Format("Field '{0}' invalid, contains generic terms.", rec.Name);
						XmlErrorListAdd(MessageToLog);
						XmlErrorListStrAdd(new XmlError
						{
							errorType = ErrorType.BSR,
							errorLineNumber = x,
							errorMessage = MessageToLog,
							errorCode = rec.ToString()
						});
						a++;
						if (a == progressStep)
						{
							a = 0;
							SetProgress(((b + 1) * 19 / genericTermRecords.Count()) + 60);
						}
						b++;
					}
				}
			}
			SetProgress(79);
			

			//Check for invalid Institution Code in the following forms, CMP, EFTIN, EFTOUT, CMPS.B., (SWIFT MT940 - doesnt have bank code).
			List<XElement> bankcodes = xdoc.Descendants("Table").Elements("BankCode").Where(d => d.Value.ToLower().Trim() != instCode.ToString()).ToList();
			if (!bankcodes.Equals(null))
			{

				if (bankcodes.Count > 0)
				{
					int progressStep = (bankcodes.Count / 5) + (bankcodes.Count % 5);
					int a = 0;
					int b = 0;
					foreach (XElement bc in bankcodes)
					{
						int x = ((IXmlLineInfo)bc).HasLineInfo() ? ((IXmlLineInfo)bc).LineNumber : -1;
						x = x + linesToSkip;
						string MessageToLog = string.Format("Instituiton Code invalid.");
						XmlErrorListAdd(MessageToLog);
						XmlErrorListStrAdd(new XmlError
						{
							errorType = ErrorType.BSR,
							errorLineNumber = x,
							errorMessage = MessageToLog,
							errorCode = bc.ToString()
						});
						a++;
						if (a == progressStep)
						{
							a = 0;
							SetProgress(((b + 1) * 5 / bankcodes.Count()) + 79);
						}
						b++;
					}
				}
			}
			SetProgress(84);
			//Check for invalid value dates in the following forms, CMP, EFTIN, EFTOUT CTR
			List<XElement> valueDates = xdoc.Descendants("Table").Elements("ValueDate").Where(d => !int.TryParse(d.Value.ToLower().Trim(), out int xc) || (xc < startDate || xc > endDate)).ToList();
			if (!valueDates.Equals(null))
			{
				if (valueDates.Count > 0)
				{
					int progressStep = (valueDates.Count / 5) + (valueDates.Count % 5);
					int a = 0;
					int b = 0;
					foreach (XElement bc in valueDates)
					{
						int x = ((IXmlLineInfo)bc).HasLineInfo() ? ((IXmlLineInfo)bc).LineNumber : -1;
						x = x + linesToSkip;
						string MessageToLog = string.Format("Value Date invalid");
						XmlErrorListAdd(MessageToLog);
						XmlErrorListStrAdd(new XmlError
						{
							errorType = ErrorType.BSR,
							errorLineNumber = x,
							errorMessage = MessageToLog,
							errorCode = bc.ToString()
						});
						a++;
						if (a == progressStep)
						{
							a = 0;
							SetProgress(((b + 1) * 5 / valueDates.Count()) + 84);
						}
						b++;
					}
				}
			}
			SetProgress(89);
			//Order base validations by forms (forms wise)
			switch (fileType)
			{
				// CTR and CTR_SB share both rules: the three address lines must hold at least ten
				// letters or digits together, and LKR amounts must be at least one million.
				// Missing address lines count as zero.
				case FileTypes.CTR:
				case FileTypes.CTR_SB:
					//Address should have at least 10 numbers/alphabets
					List<XElement> ctrAddress = (from d in xdoc.Descendants("Table")
												 where (d.Element("AddressLine1") == null ? 0 : (from c in d.Element("AddressLine1").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count())
								+ (d.Element("AddressLine2") == null ? 0 : (from c in d.Element("AddressLine2").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count())
								+ (d.Element("AddressLine3") == null ? 0 : (from c in d.Element("AddressLine3").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count()) < 10
												 select d).ToList();

					if (!ctrAddress.Equals(null))
					{
						if (ctrAddress.Count > 0)
						{
							int progressStep = (ctrAddress.Count / 5) + (ctrAddress.Count % 5);
							int a = 0;
							int b = 0;
							foreach (XElement bc in ctrAddress)
							{
								XElement AL1 = bc.Element("AddressLine1");
								XElement AL2 = bc.Element("AddressLine2");
								XElement AL3 = bc.Element("AddressLine3");

								// Reports the line of AddressLine1, or of the Table itself when
								// that element is missing.
								int x = ((IXmlLineInfo)(AL1 ?? bc)).HasLineInfo() ? ((IXmlLineInfo)(AL1 ?? bc)).LineNumber : -1;
								x = x + linesToSkip;
								string MessageToLog = string.Format("Validation Error: Address is inadequate (AddressLine1 + AddressLine2 + AddressLine3)");
								XmlErrorListAdd(MessageToLog);
								string xmlerr = string.Format("{0} {1} {2}", AL1 == null ? "" : AL1.ToString(), AL2 == null ? "" : AL2.ToString(), AL3 == null ? "" : AL3.ToString());
								XmlErrorListStrAdd(new XmlError
								{
									errorType = ErrorType.BSR,
									errorLineNumber = x,
									errorMessage = MessageToLog,
									errorCode = xmlerr
								});
								a++;
								if (a == progressStep)
								{
									a = 0;

									SetProgress(((b + 1) * 5 / ctrAddress.Count()) + 89);
								}
								b++;
							}
						}
					}
					SetProgress(94);
					//Amount cannot be less than 1000000.00 for LKR transactions
					decimal amount = 0.0M;
					// Flags rows whose CurCode contains "lkr" in any case and whose Amount parses
					// with invariant culture to below 1000000. An Amount that does not parse is
					// not flagged here.
					List<XElement> ctrAmountVals = (from d in xdoc.Descendants("Table")
													where d.Element("CurCode") != null && d.Element("Amount") != null && d.Element("CurCode").Value.Trim().ToLower().Contains("lkr") && (decimal.TryParse(d.Element("Amount").Value.ToLower().Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out amount) && amount < 1000000.0M)
													select d).ToList();

					if (!ctrAmountVals.Equals(null))
					{
						if (ctrAmountVals.Count > 0)
						{
							int progressStep = (ctrAmountVals.Count / 5) + (ctrAmountVals.Count % 5);
							int a = 0;
							int b = 0;
							// Elements("Amount") over the flagged rows yields one Amount per row,
							// so the error points at the amount line rather than the Table.
							foreach (XElement bc in ctrAmountVals.Elements("Amount"))
							{
								int x = ((IXmlLineInfo)bc).HasLineInfo() ? ((IXmlLineInfo)bc).LineNumber : -1;
								x = x + linesToSkip;

								string MessageToLog = string.Format("Validation Error: Amount cannot be less than 1000000.00 for LKR transactions.");
								XmlErrorListAdd(MessageToLog);
								XmlErrorListStrAdd(new XmlError
								{
									errorType = ErrorType.BSR,
									errorLineNumber = x,
									errorMessage = MessageToLog,
									errorCode = bc.ToString()
								});
								a++;
								if (a == progressStep)
								{
									a = 0;
									SetProgress(((b + 1) * 5 / ctrAmountVals.Count()) + 94);
								}
								b++;
							}
						}
					}
					SetProgress(99);
					break;
				// EFTIN applies only the address rule, using the three receiver address lines, and
				// spreads progress over ten points from 89.
				case FileTypes.EFTIN:
					//Address should have at least 10 numbers/alphabets
					List<XElement> eftinAdd = (from d in xdoc.Descendants("Table")
											   where (d.Element("ReceiverAddress1") == null ? 0 : (from c in d.Element("ReceiverAddress1").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count())
							 + (d.Element("ReceiverAddress2") == null ? 0 : (from c in d.Element("ReceiverAddress2").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count())
							 + (d.Element("ReceiverAddress3") == null ? 0 : (from c in d.Element("ReceiverAddress3").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count()) < 10
											   select d).ToList();

					if (!eftinAdd.Equals(null))
					{
						if (eftinAdd.Count > 0)
						{
							int progressStep = (eftinAdd.Count / 10) + (eftinAdd.Count % 10);
							int a = 0;
							int b = 0;
							foreach (XElement bc in eftinAdd)
							{
								XElement AL1 = bc.Element("ReceiverAddress1");
								XElement AL2 = bc.Element("ReceiverAddress2");
								XElement AL3 = bc.Element("ReceiverAddress3");

								int x = ((IXmlLineInfo)(AL1 ?? bc)).HasLineInfo() ? ((IXmlLineInfo)(AL1 ?? bc)).LineNumber : -1;
								x = x + linesToSkip;
								string MessageToLog = string.Format("Validation Error: Address is inadequate (ReceiverAddress1 + ReceiverAddress2 + ReceiverAddress3).");
								XmlErrorListAdd(MessageToLog);
								string xmlerr = string.Format("{0} {1} {2}", AL1 == null ? "" : AL1.ToString(), AL2 == null ? "" : AL2.ToString(), AL3 == null ? "" : AL3.ToString());
								XmlErrorListStrAdd(new XmlError
								{
									errorType = ErrorType.BSR,
									errorLineNumber = x,
									errorMessage = MessageToLog,
									errorCode = xmlerr
								});
								a++;
								if (a == progressStep)
								{
									a = 0;
									SetProgress(((b + 1) * 10 / eftinAdd.Count()) + 89);
								}
								b++;
							}
						}
					}
					SetProgress(99);
					break;
				// EFTOUT applies the same rule to the three sender address lines.
				case FileTypes.EFTOUT:
					//Address should have at least 10 numbers/alphabets
					List<XElement> eftoutAdd = (from d in xdoc.Descendants("Table")
												 where (d.Element("SenderAddress1") == null ? 0 : (from c in d.Element("SenderAddress1").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count())
						   + (d.Element("SenderAddress2") == null ? 0 : (from c in d.Element("SenderAddress2").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count())
						   + (d.Element("SenderAddress3") == null ? 0 : (from c in d.Element("SenderAddress3").Value.Trim().ToCharArray() where char.IsLetterOrDigit(c) select c).Count()) < 10
												 select d).ToList();

					if (!eftoutAdd.Equals(null))
					{
						if (eftoutAdd.Count > 0)
						{
							int progressStep = (eftoutAdd.Count / 10) + (eftoutAdd.Count % 10);
							int a = 0;
							int b = 0;
							foreach (XElement bc in eftoutAdd)
							{
								XElement AL1 = bc.Element("SenderAddress1");
								XElement AL2 = bc.Element("SenderAddress2");
								XElement AL3 = bc.Element("SenderAddress3");
								int x = ((IXmlLineInfo)(AL1 ?? bc)).HasLineInfo() ? ((IXmlLineInfo)(AL1 ?? bc)).LineNumber : -1;
								x = x + linesToSkip;
								string MessageToLog = string.Format("Validation Error: Address is inadequate (SenderAddress1 + SenderAddress2 + SenderAddress3).");
								XmlErrorListAdd(MessageToLog);
								string xmlerr = string.Format("{0} {1} {2}", AL1 == null ? "" : AL1.ToString(), AL2 == null ? "" : AL2.ToString(), AL3 == null ? "" : AL3.ToString());
								XmlErrorListStrAdd(new XmlError
								{
									errorType = ErrorType.BSR,
									errorLineNumber = x,
									errorMessage = MessageToLog,
									errorCode = xmlerr
								});
								a++;
								if (a == progressStep)
								{
									a = 0;
									SetProgress(((b + 1) * 10 / eftoutAdd.Count()) + 89);
								}
								b++;
							}
						}
					}
					SetProgress(99);
					break;
			}
		}
		/// <summary>
		/// Moves progress only forwards. It resets and re-adds the counter so the counter equals
		/// the given value. Cancellation is only checked when the value actually rises, and
		/// cancelling sets Cancel without stopping the caller itself.
		/// </summary>
		private static void SetProgress(int progress)
		{
			if (progress > valProCounter)
			{
				ValidationCounterReset();
				ValidationCounterAdd(progress);
				if (backgroundWorker.CancellationPending)
				{
					doWorkEventArgs.Cancel = true;
					return;
				}
			}
		}
		/// <summary>
		/// Per-row CTR check. It counts every character of the trimmed address lines, not just
		/// letters and digits, e.g. "12 A St" is 7 characters. It needs AddressLine1, CurCode and
		/// Amount to exist, and parses Amount with Convert.ToDecimal in the current culture.
		/// </summary>
		private static void ValidateCtrBusRules(XElement xe)
		{

			XElement AL1 = xe.Element("AddressLine1");
			XElement AL2 = xe.Element("AddressLine2");
			XElement AL3 = xe.Element("AddressLine3");

			string[] AddCheck2 = new string[2];
			string[] AddCheck3 = new string[2];

			if (AL2 == null)
			{
				AddCheck2[0] = "";
				AddCheck2[1] = "";
			}
			else
			{
				AddCheck2[0] = AL2.ToString();
				AddCheck2[1] = AL2.Value.Trim();
			}
			if (AL3 == null)
			{
				AddCheck3[0] = "";
				AddCheck3[1] = "";
			}
			else
			{
				AddCheck3[0] = AL3.ToString();
				AddCheck3[1] = AL3.Value.Trim();
			}

			string allAdd = string.Format("{0} {1} {2} {3} {4}", AL1.ToString(), " ", AddCheck2[0], " ", AddCheck3[0]);
			// Only the AddressLine2 and AddressLine3 values are treated as optional; a missing
			// AddressLine1 throws.
			if ((AL1.Value.Trim() + AddCheck2[1] + AddCheck3[1]).Length < 10)
			{
				int x = ((IXmlLineInfo)AL1).HasLineInfo() ? ((IXmlLineInfo)AL1).LineNumber : -1;
				x = x + linesToSkip;
				string MessageToLog = string.Format("Validation Error: Address is inadequate (AddressLine1 + AddressLine2 + AddressLine3)");
				XmlErrorListAdd(MessageToLog);
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.BSR,
					errorLineNumber = x,
					errorMessage = MessageToLog,
					errorCode = allAdd
				});
			}
			string CurCode = xe.Element("CurCode").Value.Trim().ToLower();
			// "lkr" is compared for equality here, whereas ValidateCommonBusRules accepts any
			// CurCode containing it.
			decimal amount = Convert.ToDecimal(xe.Element("Amount").Value.Trim());

			if ((CurCode == "lkr") && (amount < 1000000.00M))
			{
				int x = ((IXmlLineInfo)xe.Element("Amount")).HasLineInfo() ? ((IXmlLineInfo)xe.Element("Amount")).LineNumber : -1;
				x = x + linesToSkip;
				string MessageToLog = string.Format("Validation Error: Amount cannot be less than 1000000.00 for LKR transactions.");
				XmlErrorListAdd(MessageToLog);
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.BSR,
					errorLineNumber = x,
					errorMessage = MessageToLog,
					errorCode = xe.Element("Amount").ToString()
				});
			}
		}
		/// <summary>
		/// Per-row EFTIN address check on ReceiverAddress1 to 3, using the same trimmed-length rule
		/// and the same need for the first address element.
		/// </summary>
		private static void ValidateEftInBusRules(XElement xe)
		{
			XElement AL1 = xe.Element("ReceiverAddress1");
			XElement AL2 = xe.Element("ReceiverAddress2");
			XElement AL3 = xe.Element("ReceiverAddress3");
			string[] AddCheck2 = new string[2];
			string[] AddCheck3 = new string[2];

			if (AL2 == null)
			{
				AddCheck2[0] = "";
				AddCheck2[1] = "";
			}
			else
			{
				AddCheck2[0] = AL2.ToString();
				AddCheck2[1] = AL2.Value.Trim();
			}
			if (AL3 == null)
			{
				AddCheck3[0] = "";
				AddCheck3[1] = "";
			}
			else
			{
				AddCheck3[0] = AL3.ToString();
				AddCheck3[1] = AL3.Value.Trim();
			}

			string allAdd = string.Format("{0} {1} {2} {3} {4}", AL1.ToString(), " ", AddCheck2[0], " ", AddCheck3[0]);
			if ((AL1.Value.Trim() + AddCheck2[1] + AddCheck3[1]).Length < 10)
			{
				int x = ((IXmlLineInfo)AL1).HasLineInfo() ? ((IXmlLineInfo)AL1).LineNumber : -1;
				x = x + linesToSkip;
				string MessageToLog = string.Format("Validation Error: Address is inadequate (ReceiverAddress1 + ReceiverAddress2 + ReceiverAddress3).");
				XmlErrorListAdd(MessageToLog);
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.BSR,
					errorLineNumber = x,
					errorMessage = MessageToLog,
					errorCode = allAdd
				});
			}
		}
		/// <summary>
		/// Per-row EFTOUT address check on SenderAddress1 to 3, with the same rule as the EFTIN
		/// version.
		/// </summary>
		private static void ValidateEftOutBusRules(XElement xe)
		{
			XElement AL1 = xe.Element("SenderAddress1");
			XElement AL2 = xe.Element("SenderAddress2");
			XElement AL3 = xe.Element("SenderAddress3");
			string[] AddCheck2 = new string[2];
			string[] AddCheck3 = new string[2];

			if (AL2 == null)
			{
				AddCheck2[0] = "";
				AddCheck2[1] = "";
			}
			else
			{
				AddCheck2[0] = AL2.ToString();
				AddCheck2[1] = AL2.Value.Trim();
			}
			if (AL3 == null)
			{
				AddCheck3[0] = "";
				AddCheck3[1] = "";
			}
			else
			{
				AddCheck3[0] = AL3.ToString();
				AddCheck3[1] = AL3.Value.Trim();
			}

			string allAdd = string.Format("{0} {1} {2} {3} {4}", AL1.ToString(), " ", AddCheck2[0], " ", AddCheck3[0]);
			if ((AL1.Value.Trim() + AddCheck2[1] + AddCheck3[1]).Length < 10)
			{
				int x = ((IXmlLineInfo)AL1).HasLineInfo() ? ((IXmlLineInfo)AL1).LineNumber : -1;
				x = x + linesToSkip;
				string MessageToLog = string.Format("Validation Error: Address is inadequate (SenderAddress1 + SenderAddress2 + SenderAddress3).");
				XmlErrorListAdd(MessageToLog);
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.BSR,
					errorLineNumber = x,
					errorMessage = MessageToLog,
					errorCode = allAdd
				});
			}
		}
		/// <summary>
		/// Lists every file under the path, including subfolders. It throws
		/// DirectoryNotFoundException when the folder does not exist.
		/// </summary>
		private static IEnumerable<FileInfo> GetFiles(string path)
		{
			if (!Directory.Exists(path))
			{
				throw new DirectoryNotFoundException();
			}

			var list = new List<FileInfo>();
			foreach (var file in Directory.GetFiles(path, "*.*",
			 SearchOption.AllDirectories))
			{
				list.Add(new FileInfo(file));
			}
			return list;
		}

		/// <summary>
		/// Finds the newest configuration file beside the executable, decrypts it through a temp
		/// file and fills xsdConfigs and xsdConfigBusRules. Every failure surfaces as NewException,
		/// and this must run before Validate or GetValidFileMd5HashCode.
		/// </summary>
		internal static void LoadXsdConfigurations()
		{
			// Load software configurations - begin
			string fileXsdKeyDecr = "";
			// Version is one or two digits, a dot and one digit, e.g.
			// "XSD_Configurations_12.0.txt". The regex is not anchored, so a name with extra text
			// before the prefix also matches.
			string patternRegexFile = @"XSD_Configurations_([0-9]?[0-9]\.[0-9])\.txt";

			Regex regexFile = new Regex(patternRegexFile);
			try
			{
				// Searches subfolders too and takes the highest version, e.g. 1.5 and 12.0 give
				// 12.0. When nothing matches, Max on the empty sequence throws, which becomes
				// "Configuraion file not found".
				fileNameXsdKeys = (from file in GetFiles(Path.GetDirectoryName(Application.ExecutablePath))
								   where file.Extension == ".txt"
								   let matches = regexFile.Matches(file.Name)
								   where matches.Count > 0
								   select new XsdConifigMatch
								   {
									   FileName = file.FullName,
									   Value = (from Match match in matches select float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture)).FirstOrDefault()
								   }).Max().FileName;
			}
			catch (Exception)
			{
				throw new NewException(string.Format("Configuraion file not found"));
			}
			if (!File.Exists(fileNameXsdKeys))
			{
				throw new NewException(string.Format("Configuraion file not found: {0}", fileNameXsdKeys));
			}
			try
			{
				// The whole file is read as text and decrypted into an XML string.
				fileXsdKeyDecr = encryptor.Decrypt(File.ReadAllText(fileNameXsdKeys));
			}
			catch (IOException ioe)
			{
				throw new NewException(string.Format("An I/O error occurred while opening the Configuration file. {0}", ioe.Message), ioe.InnerException);
			}
			catch (UnauthorizedAccessException unae)
			{
				throw new NewException(string.Format("An Unauthorized Access error occurred while opening the Configuration file. {0}", unae.Message), unae.InnerException);
			}
			catch (SecurityException se)
			{
				throw new NewException(string.Format("Does not have required permission to open Configuration file.  {0}", se.Message), se.InnerException);
			}
			string tempFile = "";
			try
			{
				// The decrypted text goes to a fresh temp file so it can be loaded as an XDocument
				// from a path.
				tempFile = Path.GetTempFileName();
			}
			catch (IOException ioe)
			{
				throw new NewException(string.Format("An I/O error occurred while creating temp file for Configuration file. {0}", ioe.Message), ioe.InnerException);
			}
			try
			{
				File.WriteAllText(tempFile, fileXsdKeyDecr, Encoding.UTF8);
			}
			catch (IOException ioe)
			{
				throw new NewException(string.Format("An I/O error occurred while creating Temp Configuration file. {0}", ioe.Message), ioe.InnerException);
			}
			catch (UnauthorizedAccessException unae)
			{
				throw new NewException(string.Format("An Unauthorized Access error occurred while creating Temp Configuration file. {0}", unae.Message), unae.InnerException);
			}
			catch (SecurityException se)
			{
				throw new NewException(string.Format("Does not have required permission to creating Temp Configuration file.  {0}", se.Message), se.InnerException);
			}
			xsdKeysFile = new XDocument();
			try
			{
				// Well-formedness and access errors are turned into NewException with a specific
				// message.
				xsdKeysFile = XDocument.Load(tempFile);
			}
			catch (XmlException xme)
			{
				throw new NewException(string.Format("Configuration file loading error: XML file is not well formed. {0}", xme.Message), xme.InnerException);
			}
			catch (ArgumentNullException ane)
			{
				throw new NewException(string.Format("Configuration file loading error: The input Uri value is null.: {0}", ane.Message), ane.InnerException);
			}
			catch (SecurityException se)
			{
				throw new NewException(string.Format("Configuration file loading error: The XmlReader does not have sufficient permissions to access the location of the XML data. : {0}", se.Message), se.InnerException);
			}
			catch (FileNotFoundException fnfe)
			{
				throw new NewException(string.Format("Configuration file loading error: The file specified by the URI cannot be found : {0}", fnfe.Message), fnfe.InnerException);
			}
			catch (UriFormatException ufe)
			{
				throw new NewException(string.Format("Configuration file loading error: The URI format is not correct: {0}", ufe.Message), ufe.InnerException);
			}

			xsdConfigs = new List<XsdConfig>();
			// Each XsdFile element must have fileType, fileName, version and hashcode children; a
			// missing one throws a NullReferenceException here.
			foreach (XElement xe in xsdKeysFile.Descendants("XsdFile"))
			{
				string FileType = xe.Element("fileType").Value.Trim();
				string FileName = xe.Element("fileName").Value.Trim();
				string Version = xe.Element("version").Value.Trim();
				string HashCode = xe.Element("hashcode").Value.Trim();
				xsdConfigs.Add(new XsdConfig
				{
					fileType = FileType,
					fileName = FileName,
					version = Version,
					hashcode = HashCode
				});
			}

			xsdConfigBusRules = new List<XsdConfigBusRule>();

			// The root must contain a BusinessRules element whose rule children carry fileType and
			// fieldName attributes and the term as text.
			XElement xelement = XElement.Parse(xsdKeysFile.ToString());

			IEnumerable<XElement> busRules = xelement.Element("BusinessRules").Elements("rule");
			foreach (XElement xe in busRules)
			{
				string FileType = xe.Attribute("fileType").Value.Trim();
				string FieldName = xe.Attribute("fieldName").Value.Trim();
				string FieldValue = xe.Value.Trim();
				xsdConfigBusRules.Add(new XsdConfigBusRule
				{
					fileType = FileType,
					fieldName = FieldName,
					fieldValue = FieldValue
				});
			}
			// Load software configurations - end
		}
		/// <summary>
		/// Stores the path only when the file exists at call time.
		/// </summary>
		internal static void SetXmlPath(string xmlFilePath)
		{
			if (!File.Exists(xmlFilePath))
			{
				throw new NewException(string.Format("XML file selected {0} not found", xmlFilePath));
			}
			xmlFile = xmlFilePath;
		}

		/// <summary>
		/// Selects which schema, inline schema and rules the later calls use.
		/// </summary>
		internal static void SetXmlFileType(FileTypes fileTypesEnum)
		{
			fileType = fileTypesEnum;
		}

		internal static FileTypes GetXmlFileType()
		{
			return fileType;
		}

		/// <summary>
		/// Encrypts XSD_keys1.xml from the current directory into XSD_Configurations.xml. The
		/// loader only picks up files named XSD_Configurations_&lt;version&gt;.txt.
		/// </summary>
		internal static void CreateXsdConfigurationFile()
		{
			string tempReadString = File.ReadAllText("XSD_keys1.xml");
			string encString = encryptor.Encrypt(tempReadString);

			File.WriteAllText("XSD_Configurations.xml", encString);
		}
		/// <summary>
		/// Returns the live set, not a copy, so the next Validate clears what the caller holds.
		/// </summary>
		internal static HashSet<string> GetXmlErrorList()
		{
			return xmlErrorListHash;
		}
		/// <summary>
		/// Also the live set of detailed errors.
		/// </summary>
		internal static HashSet<XmlError> GetXmlErrorListStr()
		{
			return xmlErrorListStrHash;
		}
		/// <summary>
		/// Picks the configuration entry for the current type, then insists the schema file exists
		/// and its MD5 matches. Either failure throws NewException.
		/// </summary>
		private static void SetXsdFile()
		{
			switch (fileType)
			{
				case FileTypes.CTR:
					// Find returns the first entry whose type contains the text. "CTR" also
					// matches a "CTR_SB" entry, so entry order decides which one is chosen.
					schemaFileName = xsdConfigs.Find(x => x.fileType.Contains("CTR")).fileName;
					schemaFileHash = xsdConfigs.Find(x => x.fileType.Contains("CTR")).hashcode;
					break;
				case FileTypes.EFTIN:
					schemaFileName = xsdConfigs.Find(x => x.fileType.Contains("EFTIN")).fileName;
					schemaFileHash = xsdConfigs.Find(x => x.fileType.Contains("EFTIN")).hashcode;
					break;
				case FileTypes.EFTOUT:
					schemaFileName = xsdConfigs.Find(x => x.fileType.Contains("EFTOUT")).fileName;
					schemaFileHash = xsdConfigs.Find(x => x.fileType.Contains("EFTOUT")).hashcode;
					break;
				case FileTypes.CTR_SB:
					schemaFileName = xsdConfigs.Find(x => x.fileType.Contains("CTR_SB")).fileName;
					schemaFileHash = xsdConfigs.Find(x => x.fileType.Contains("CTR_SB")).hashcode;
					break;
			}
			// If no entry matched, Find returns a default entry with a null name;
			// File.Exists(null) is false, so this throws.
			if (!File.Exists(schemaFileName))
			{
				throw new NewException(string.Format("Schema file {0} does not exist.", schemaFileName));
			}
			if (!XmlValidator.FileHashCodeMatch(schemaFileHash, schemaFileName))
			{
				throw new NewException(string.Format("Hashcode of XSD file {0} does not match.", schemaFileName));
			}
		}

		/// <summary>
		/// Returns the uppercase hex MD5 of the string's ASCII bytes. It throws NewException for
		/// null or empty input.
		/// </summary>
		private static string CreateMD5forString(string input)
		{
			// Use input string to calculate MD5 hash
			StringBuilder sb = new StringBuilder();
			if (input == null)
			{
				throw new NewException(string.Format("CreateMD5forString(string input): input is null"));
			}
			if (input == string.Empty)
			{
				throw new NewException(string.Format("CreateMD5forString(string input): input is enpty"));
			}
			try
			{
				using (MD5 md5 = MD5.Create())
				{
					// ASCII encoding turns any non-ASCII character into '?'; the hex strings
					// hashed here are pure ASCII.
					byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
					byte[] hashBytes = md5.ComputeHash(inputBytes);

					// Convert the byte array to hexadecimal string
					for (int i = 0; i < hashBytes.Length; i++)
					{
						sb.Append(hashBytes[i].ToString("X2"));
					}

				}
			}
			catch (Exception e)
			{
				throw new NewException(string.Format("Creating MD5 hash failed"), e.InnerException);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Builds one fingerprint for the report and its schema by hashing the concatenation of two
		/// 32-character hex digests, giving another 32-character uppercase hex string.
		/// </summary>
		internal static string GetValidFileMd5HashCode()
		{
			string xmlFileHash = XmlValidator.Md5HashCode(xmlFile);
			string XsdfileHash = string.Empty;
			switch (fileType)
			{
				case FileTypes.CTR:
					// Chooses the schema hash by position, so the configuration must list XsdFile
					// entries in the order CTR, EFTIN, EFTOUT, CTR_SB.
					XsdfileHash = xsdConfigs.ElementAt(0).hashcode;
					break;
				case FileTypes.EFTIN:
					XsdfileHash = xsdConfigs.ElementAt(1).hashcode;
					break;
				case FileTypes.EFTOUT:
					XsdfileHash = xsdConfigs.ElementAt(2).hashcode;
					break;
				case FileTypes.CTR_SB:
					XsdfileHash = xsdConfigs.ElementAt(3).hashcode;
					break;
			}
			var total = string.Format("{0}{1}", xmlFileHash, XsdfileHash);
			return CreateMD5forString(total);
		}

		/// <summary>
		/// Accepts steps from 1 to 100 and raises CounterIncreased for each call.
		/// </summary>
		internal static void ValidationCounterAdd(int x)
		{
			if (x < 1 || x > valProTotal)
			{
				throw new NewException(string.Format("Cannot add less than 1 or greater than 100"));
			}
			lock (lockValProCounter)
			{
				valProCounter += x;
				ValidationCounterOnIncreased(EventArgs.Empty);
				// CounterReachedLimit fires only when a single call adds 100. Through SetProgress
				// that happens when progress is set to 100 from a counter below it.
				if (x == valProTotal)
				{
					ValidationCounterOnReachedLimit(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sets the counter to 0 without raising any event.
		/// </summary>
		private static void ValidationCounterReset()
		{
			lock (lockValProCounter)
			{
				valProCounter = 0;
			}
		}

		/// <summary>
		/// Copies the delegate before the null check so a handler removed in between is not called
		/// on null.
		/// </summary>
		private static void ValidationCounterOnIncreased(EventArgs e)
		{
			EventHandler handler = CounterIncreased;
			if (handler != null)
			{
				handler(null, e);
			}
		}
		private static void ValidationCounterOnReachedLimit(EventArgs e)
		{
			EventHandler handler = CounterReachedLimit;
			if (handler != null)
			{
				handler(null, e);
			}
		}

		/// <summary>
		/// Current percentage, read without the lock.
		/// </summary>
		internal static int GetValidationCounterValue()
		{
			return valProCounter;
		}
		/// <summary>
		/// Runs the whole check. It resets state, sets code, period and schema, loads the schema
		/// and its patterns, strips and loads the report, compares the inline schema,
		/// schema-validates while reading Tables (progress 4 to 50), and then runs character checks
		/// (to 59) and business rules (to 99). It ends at 100. Setup and I/O failures throw
		/// NewException after logging; validation failures only add errors.
		/// </summary>
		internal static void Validate(int institutionCode, int reportingYear, int reportingMonth, int reportingHalf, BackgroundWorker worker, DoWorkEventArgs e)
		{
			xsdPatterns = new Dictionary<string, string>();
			backgroundWorker = worker;
			doWorkEventArgs = e;
			// The counter restarts at zero so SetProgress can move forward again for this run.
			ValidationCounterReset();
			if (xmlErrorListHash.Count() > 0)
			{
				xmlErrorListHash.Clear();
			}
			if (xmlErrorListStrHash.Count() > 0)
			{
				xmlErrorListStrHash.Clear();
			}
			try
			{
				// Any failure in these three steps is logged as a summary and rethrown as
				// NewException with the same message.
				SetInstitutionCode(institutionCode);
				SetReportingPeriod(reportingYear, reportingMonth, reportingHalf);
				SetXsdFile();
			}
			catch (Exception ex)
			{
				XmlErrorListAdd(ex.Message);
				throw new NewException(ex.Message);
			}

			XmlSchema objXmlSchema = new XmlSchema();
			XmlSchemaSet set = new XmlSchemaSet();
			try
			{
				// Schema parse problems reported through the handler would need linesToKeep; a
				// hard parse failure throws XmlSchemaException and is caught below.
				using (XmlReader schemaReader = XmlReader.Create(schemaFileName))
				{
					objXmlSchema = XmlSchema.Read(schemaReader, new ValidationEventHandler(XmlReaderSettings_ValidationEventHandler));
				}
				// Resolves any includes or imports the schema refers to, using cached copies when
				// available.
				XmlUrlResolver urlResolver = new XmlUrlResolver();
				urlResolver.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.CacheIfAvailable);

				set.XmlResolver = urlResolver;

				set.Add(objXmlSchema);
				set.Compile();

				//get patterns from xml schema				

				xsdPatterns = new Dictionary<string, string>();

				// Reads the schema again as XML to pull each row field's pattern facet.
				XDocument xd = XDocument.Load(schemaFileName);
				XNamespace xnamesp = XNamespace.Get(@"http://www.w3.org/2001/XMLSchema");

				// Walks schema, element, complexType, sequence, element, complexType, sequence,
				// element to reach the fields of the row element. Each field there needs a pattern
				// facet, otherwise .Value on a null attribute throws, and names must be unique for
				// Add.
				foreach (string fieldName in (from v in xd.Element(xnamesp + "schema").Elements(xnamesp + "element").Elements(xnamesp + "complexType").Elements(xnamesp + "sequence").Elements(xnamesp + "element").Elements(xnamesp + "complexType").Elements(xnamesp + "sequence").Elements(xnamesp + "element").Attributes("name") select v.Value))
				{
					string fieldPattern = (from a in xd.Element(xnamesp + "schema").Elements(xnamesp + "element").Elements(xnamesp + "complexType").Elements(xnamesp + "sequence").Elements(xnamesp + "element").Elements(xnamesp + "complexType").Elements(xnamesp + "sequence").Elements(xnamesp + "element") where a.Attribute("name").Value == fieldName select a).Elements(xnamesp + "simpleType").Elements(xnamesp + "restriction").Elements(xnamesp + "pattern").Attributes("value").FirstOrDefault().Value;
					xsdPatterns.Add(fieldName, fieldPattern);
				}
			}
			catch (XmlSchemaException xmlse)
			{
				XmlErrorListAdd(string.Format("Xml schema file is invalid. {0}", schemaFileName));
				throw new NewException(string.Format("Xml schema file is invalid {0}. : {1}", schemaFileName, xmlse.Message), xmlse.InnerException);
			}
			string tempFileName = "";
			try
			{
				tempFileName = Path.GetTempFileName();
			}
			catch (IOException ioe)
			{
				XmlErrorListAdd(string.Format("An I/O error occurred while creating temp file for XML file {0}.", xmlFile));
				throw new NewException(string.Format("An I/O error occurred while creating temp file for XML file {0}. : {1}", xmlFile, ioe.Message), ioe.InnerException);
			}
			linesToKeep = null;
			string[] xmlReadLines;
			try
			{
				// The input is read three times with UTF-8: once for lines without xs: markup,
				// once to count the rest, and once to keep them.
				linesToKeep = File.ReadLines(xmlFile, Encoding.UTF8).Where(l => !(l.Contains("<xs:") || l.Contains("</xs:"))).ToList();
				linesToSkip = File.ReadLines(xmlFile, Encoding.UTF8).Where(l => (l.Contains("<xs:") || l.Contains("</xs:"))).Count();

				InlineSchema = File.ReadLines(xmlFile, Encoding.UTF8).Where(l => l.Contains("<xs:") || l.Contains("</xs:")).ToList();
				// Record count comes from the kept lines before any XML parsing.
				recordCount = linesToKeep.Where(l => l.Contains("<Table>")).Count();
				// The stripped copy becomes the file that is parsed and schema-validated, so its
				// line numbers are offset by linesToSkip.
				File.WriteAllLines(tempFileName, linesToKeep, Encoding.UTF8);
				xmlReadLines = File.ReadAllLines(tempFileName, Encoding.UTF8);
				// Adds 2 points after reading and again after loading, giving 4 before the Table
				// loop, which starts its own scale at 4.
				ValidationCounterAdd(2);
				if (backgroundWorker.CancellationPending)
				{
					doWorkEventArgs.Cancel = true;
					return;
				}
			}
			catch (IOException ioe)
			{
				XmlErrorListAdd(string.Format("An I/O error occurred while creating Temp Configuration file. {0}", ioe.Message));
				throw new NewException(string.Format("An I/O error occurred while creating Temp Configuration file. {0}", ioe.Message), ioe.InnerException);
			}
			catch (UnauthorizedAccessException unae)
			{
				XmlErrorListAdd(string.Format("An Unauthorized Access error occurred while creating Temp Configuration file. {0}", unae.Message));
				throw new NewException(string.Format("An Unauthorized Access error occurred while creating Temp Configuration file. {0}", unae.Message), unae.InnerException);
			}
			catch (SecurityException se)
			{
				XmlErrorListAdd(string.Format("Does not have required permission to creating Temp Configuration file. {0}", se.Message));
				throw new NewException(string.Format("Does not have required permission to creating Temp Configuration file.  {0}", se.Message), se.InnerException);
			}



			xdoc = new XDocument();
			try
			{
				// SetLineInfo keeps line numbers on elements for the business-rule errors.
				xdoc = XDocument.Load(tempFileName, LoadOptions.SetLineInfo);
				ValidationCounterAdd(2);
				if (backgroundWorker.CancellationPending)
				{
					doWorkEventArgs.Cancel = true;
					return;
				}
			}
			catch (XmlException)
			{
				// A malformed file is only logged here: xdoc stays empty, so business rules later
				// report that they were not run.
				XmlErrorListAdd(string.Format("XML file loading error: XML file is not well formed."));
			}
			catch (ArgumentNullException ane)
			{
				XmlErrorListAdd(string.Format("XML file loading error: The input Uri value is null.: {0}", ane.Message));
				throw new NewException(string.Format("XML file loading error: The input Uri value is null.: {0}", ane.Message), ane.InnerException);
			}
			catch (SecurityException se)
			{
				XmlErrorListAdd(string.Format("XML file loading error: The XmlReader does not have sufficient permissions to access the location of the XML data. : {0}", se.Message));
				throw new NewException(string.Format("XML file loading error: The XmlReader does not have sufficient permissions to access the location of the XML data. : {0}", se.Message), se.InnerException);
			}
			catch (FileNotFoundException fnfe)
			{
				XmlErrorListAdd(string.Format("XML file loading error: The file specified by the URI cannot be found : {0}", fnfe.Message));
				throw new NewException(string.Format("XML file loading error: The file specified by the URI cannot be found : {0}", fnfe.Message), fnfe.InnerException);
			}
			catch (UriFormatException ufe)
			{
				XmlErrorListAdd(string.Format("XML file loading error: The URI format is not correct:  {0}", ufe.Message));
				throw new NewException(string.Format("XML file loading error: The URI format is not correct: {0}", ufe.Message), ufe.InnerException);
			}




			bool cmpInlineNodeOrderCorrect = true;

			if (InlineSchema.Count() == 0)
			{
				string errMessage = string.Format("Inline XML Schema missing");
				XmlErrorListAdd(errMessage);
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.VAL,
					errorLineNumber = 2,
					errorMessage = errMessage,
					errorCode = errMessage
				});
			}
			else
			{
				string[] schema = new string[0];
				switch (fileType)
				{
					case FileTypes.CTR:
						schema = inlineSchemaCTR;
						break;
					case FileTypes.EFTIN:
						schema = inlineSchemaEFTIN;
						break;
					case FileTypes.EFTOUT:
						schema = inlineSchemaEFTOUT;
						break;
					case FileTypes.CTR_SB:
						schema = inlineSchemaCTR_SB;
						break;
				}
				// A line-count difference is reported on its own; cmpInlineNodeOrderCorrect stays
				// true, so no second message follows.
				if (InlineSchema.Count() != schema.Count())
				{
					string errMessage = string.Format("Inline XML Schema mismatch (No. of lines)");
					XmlErrorListAdd(errMessage);
					XmlErrorListStrAdd(new XmlError
					{
						errorType = ErrorType.VAL,
						errorLineNumber = 2,
						errorMessage = errMessage,
						errorCode = errMessage
					});
				}
				else
				{
					// Stops at the first line that differs after trimming; a single difference
					// gives one "Invalid inline schema" error.
					for (int i = 0; i < schema.Count(); i++)
					{
						if (string.Equals(schema.ElementAt(i).Trim(), InlineSchema.ElementAt(i).Trim()))
						{
							cmpInlineNodeOrderCorrect = true;
						}
						else
						{
							cmpInlineNodeOrderCorrect = false;
							break;
						}
					}
				}
			}
			if (!cmpInlineNodeOrderCorrect)
			{
				string errMessage = string.Format("Invalid inline schema");
				XmlErrorListAdd(errMessage);
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.VAL,
					errorLineNumber = 2,
					errorMessage = errMessage,
					errorCode = errMessage
				});
			}

			try
			{
				StringBuilder xmlstream = new System.Text.StringBuilder();
				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings()
				{
					OmitXmlDeclaration = true
				};
				using (var writer = XmlWriter.Create(xmlstream, xmlWriterSettings))
				{
					try
					{
						xdoc.Save(writer);
					}
					catch (Exception)
					{
						XmlErrorListAdd(string.Format("XML file loading error: XML file is not well formed."));
						throw new NewException(string.Format("XML file loading error: XML file is not well formed."));
					}
				}
				// Validates against the compiled schema set. Errors and warnings both reach
				// XmlReaderSettings_ValidationEventHandler, which only acts on errors.
				XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
				xmlReaderSettings.Schemas.Add(set);
				xmlReaderSettings.Schemas.Compile();
				xmlReaderSettings.ValidationType = ValidationType.Schema;
				xmlReaderSettings.ValidationFlags = XmlSchemaValidationFlags.ProcessIdentityConstraints;
				xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
				xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(XmlReaderSettings_ValidationEventHandler);
				// Shifts reported line numbers by the number of removed schema lines, so they
				// refer to the original file.
				xmlReaderSettings.LineNumberOffset = linesToSkip;

				if (backgroundWorker.CancellationPending)
				{
					doWorkEventArgs.Cancel = true;
					return;
				}

				// Reading the stripped temp file drives validation; schema errors arrive through
				// the event during Read.
				using (XmlReader xReader = XmlReader.Create(tempFileName, xmlReaderSettings))
				{
					// These locals hide the fields of the same name.
					int tabCount = 0;
					int totalTableCount = xdoc.Descendants("Table").Count();
					xReader.MoveToContent();
					while (xReader.Read())
					{
						if (xReader.NodeType == XmlNodeType.Element && xReader.Name == "Table")
						{
							tabCount++;
							// Maps Table count onto 4 to 50, e.g. with 200 Tables the 100th gives
							// 100*46/200 + 4 = 27. The division only happens inside this branch,
							// so a file with no Tables never divides by zero.
							int progVal = (((tabCount) * 46) / totalTableCount) + 4;
							if (backgroundWorker.CancellationPending)
							{
								doWorkEventArgs.Cancel = true;
								return;
							}
							// A value above 70 raises NewException, which the catch below turns
							// into a "validation failed" summary.
							if (progVal > 70)
							{
								throw new NewException(string.Format("Progress exceed 50: {0}", progVal));
							}

							if ((progVal > valProCounter) && (!IsProgressUpdating))
							{
								SetProgress(progVal);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				XmlErrorListAdd(string.Format("XML file {0} validation failed at {1}%. XML file is not a valid XML.", xmlFile, GetValidationCounter(), ex.Message));
			}
			// The temp file is removed only when execution gets here; the early cancellation
			// returns skip this line.
			File.Delete(tempFileName);


			try
			{
				if (backgroundWorker.CancellationPending)
				{
					doWorkEventArgs.Cancel = true;
					return;
				}
				// Character checks use the stripped lines read before parsing, so they run even
				// when the XML did not load.
				ValidateSplChars(xmlReadLines);
				if (backgroundWorker.CancellationPending)
				{
					doWorkEventArgs.Cancel = true;
					return;
				}
				ValidateCommonBusRules();
				SetProgress(99);
			}
			catch (Exception ex)
			{
				XmlErrorListAdd(string.Format("Error in validating file type specific business rules and common business rules.", xmlFile) + ex.Message);
			}

			// Setting 100 from a lower counter raises CounterReachedLimit.
			SetProgress(valProTotal);
		}
		
		/// <summary>
		/// Turns each schema error into a VAL entry. It quotes the offending source line and, for
		/// pattern failures, lists the positions and characters that broke the field's pattern. All
		/// entries share one summary message.
		/// </summary>
		private static void XmlReaderSettings_ValidationEventHandler(object sender, ValidationEventArgs e)
		{

			// Warnings are ignored; only errors are recorded.
			if (e.Severity == XmlSeverityType.Error)
			{
				XmlReader objXmlReader = sender as XmlReader;
				string errorLineofXml = linesToKeep.ElementAt(e.Exception.LineNumber - (linesToSkip + 1));

				string messageToLog = "";
				// Element and end-element errors are analysed in detail; attribute errors get a
				// short message; any other node type records an empty message.
				if (objXmlReader.NodeType == XmlNodeType.Element || objXmlReader.NodeType == XmlNodeType.EndElement)
				{
					string patternMatch = "The Pattern constraint failed";
					// Pulls the failed value out of the validator's message text. A "List of
					// possible elements expected" match, when present, replaces it.
					Regex regexForLetters = new Regex(@"The value '(?<errorLine>.*)' is invalid", RegexOptions.Singleline);
					Regex regexGetMandtryEle = new Regex(@"List of possible elements expected: '(?<errorLine>.*)'");
					string nodeWithError = string.Empty;
					bool patternErr = false;
					// Only pattern-facet failures get the character analysis; other errors log the
					// validator message as is.
					if (Regex.Match(e.Message, patternMatch).Success)
					{
						patternErr = true;
					}
					if (regexForLetters.Match(e.Message).Success)
					{
						nodeWithError = regexForLetters.Match(e.Message).Groups["errorLine"].Value;
					}
					if (regexGetMandtryEle.Match(e.Message).Success)
					{
						nodeWithError = regexGetMandtryEle.Match(e.Message).Groups["errorLine"].Value;
					}
					if (patternErr)
					{
						// Looks up the pattern by the current element name; a field with no stored
						// pattern gives a null pattern here.
						string fieldPattern = xsdPatterns.Where(x => x.Key == objXmlReader.Name).FirstOrDefault().Value;

						List<int> indexN = new List<int>();
						// No captured value means the element was empty.
						if (nodeWithError == string.Empty)
						{
							messageToLog = string.Format("XML Schema Validation Error: {0}, Empty mandatory field ", e.Message);
						}
						else
						{
							// The first pattern finds the first bracket class in the facet. The
							// second finds a lookahead such as "(?=.*[A-Za-z]+).*$" and captures
							// its class as the characters that must appear at least once.
							string pattern = @"\[([^\]]+)\]";
							string pattA = @"\(\?\=\.\*\[([^\]]+)\](?:\+|\{[0-9],[0-9]?\})\)\.\*\$";
							Regex regG = new Regex(pattern);
							Regex regGreaterThanOne = new Regex(pattA);
							var gMatch = regG.Match(fieldPattern);
							var gMatchGtOne = regGreaterThanOne.Match(fieldPattern);

							string achars = "";
							string acharsGtOne = "";
							// For non-string schema types the allowed set is taken to be digits
							// only.
							if (objXmlReader.ValueType != typeof(string))
							{
								achars = "[^0-9]";
								acharsGtOne = "[^0-9]";
							}
							else
							{
								var mg = gMatch.Groups[1].Value;
								char last = mg[mg.Length - 1];
								// The bracket regex stops at the first "]", so an escaped "\]" is
								// cut short. For example, "[A-Z\]]" captures "A-Z\", which becomes
								// "A-Z\]" and then "[^A-Z\]]".
								if (last.Equals('\\'))
								{
									mg += "]";
								}
								achars = string.Format("[^{0}]", mg);
								// With no lookahead in the pattern, the mandatory-characters regex
								// is empty.
								if (gMatchGtOne.Groups[1].Value.Equals(string.Empty))
								{
									acharsGtOne = "";
								}
								else
								{
									acharsGtOne = string.Format("[{0}]", gMatchGtOne.Groups[1].Value);
								}
							}
							// An empty value is replaced by a single space so the character loops
							// have something to index.
							var invalidValue = nodeWithError == string.Empty ? " " : nodeWithError;
							var patternRegex = new Regex(fieldPattern);
							var invalidCharsRegex = new Regex("");
							var mandatoryCharsRegex = new Regex("");

							// Only when the whole pattern finds nothing in the value are the
							// invalid and mandatory regexes built. Otherwise they stay as empty
							// regexes, which match at every position.
							if (patternRegex.Matches(invalidValue).Count == 0)
							{
								invalidCharsRegex = new Regex(achars);
								mandatoryCharsRegex = new Regex(acharsGtOne);
							}
							var matches = patternRegex.Matches(invalidValue);
							// When the pattern matches parts of the value, positions come from
							// match boundaries. For example, "[0-9]+" on "12a3" yields "12" (adds
							// 2) and "3" (adds 3 - 1 = 2), so position 3, 'a', is reported.
							if (patternRegex.Matches(invalidValue).Count > 0)
							{
								matches = patternRegex.Matches(invalidValue);
								foreach (Match m in matches)
								{
									if (!string.IsNullOrEmpty(m.Value))
									{
										if ((m.Index + m.Length) == invalidValue.Length)
										{
											indexN.Add(m.Index - 1);
										}
										else if ((m.Index + m.Length < invalidValue.Length))
										{
											if (matches.Count > 0 && m.Index > 0)
											{
												indexN.Add(m.Index - 1);
											}
											else
											{
												indexN.Add(m.Length);
											}
										}
									}
								}
							}
							else
							{
								// When the pattern matches nothing, each character outside the
								// allowed class is a position; if there are none, position 0 is
								// reported.
								var invalidCharMatches = invalidCharsRegex.Matches(invalidValue);
								if (invalidCharMatches.Count == 0)
								{
									indexN.Add(0);
								}
								else
								{
									foreach (Match m in invalidCharMatches)
									{
										if (!string.IsNullOrEmpty(m.Value))
										{
											indexN.Add(m.Index);
										}
									}
								}
							}

							// Two matches can point at the same character, so positions are
							// de-duplicated before formatting.
							indexN = indexN.Distinct().ToList();


							// Positions are shown one-based, with spaces and line breaks spelled
							// out.
							string positions = "At position(s); ";
							foreach (var position in indexN)
							{
								char result = invalidValue[position];
								if (!result.Equals(string.Empty))
								{
									positions += (position + 1) + ": " + (invalidValue[position] == ' ' ? " (SPACE)" : (invalidValue[position] == '\n') || (invalidValue[position] == '\r') ? "(NEW LINE)" : result.ToString()) + ",";
								}
							}

							var cusErrorMsg = "";
							string unmatchedText;

							// The characters the pattern did not consume are listed, e.g. "12a3"
							// against "[0-9]+" leaves "a".
							if (patternRegex.Matches(invalidValue).Count > 0)
							{
								unmatchedText = patternRegex.Replace(invalidValue, String.Empty);

								for (int j = 0; j < unmatchedText.Length; j++)
								{
									char c1 = unmatchedText[j];

									cusErrorMsg += c1 == ' ' ? "(SPACE)" :
										(c1 == '\n') || (c1 == '\r') ? "(NEW LINE)" :
										c1.ToString();
								}
							}
							else if (invalidCharsRegex.Matches(invalidValue).Count > 0)
							{
								foreach (var everyMatch in invalidCharsRegex.Matches(invalidValue))
								{
									unmatchedText = everyMatch.ToString();

									for (int j = 0; j < unmatchedText.Length; j++)
									{
										char c1 = unmatchedText[j];

										cusErrorMsg += c1 == ' ' ? "(SPACE)" :
											(c1 == '\n') || (c1 == '\r') ? "(NEW LINE)" :
											c1.ToString();
									}
								}
							}
							else if ((invalidCharsRegex.Matches(invalidValue).Count == 0) && (mandatoryCharsRegex.Matches(invalidValue).Count > 0))
							{
								// No invalid characters but mandatory characters present is
								// reported as a length problem.
								cusErrorMsg = string.Format("{0} : {1}", ", Minimum length not met", invalidValue);
							}
							else if (mandatoryCharsRegex.Matches(invalidValue).Count == 0)
							{
								// No mandatory character found is reported with the class that was
								// required.
								cusErrorMsg = string.Format("{0} ({1}): {2}", ", No acceptable mandatory characters", gMatchGtOne.Groups[1].Value, invalidValue);
							}
							string invalidChars = string.Format("Invalid Characters: {0}", cusErrorMsg);

							messageToLog = string.Format("XML Schema Validation Error: {0}, {1} {2}", e.Message, positions, invalidChars);

						}
					}
					else
					{
						messageToLog = string.Format("XML Schema Validation Error: {0}", e.Message);
					}
				}
				else if (objXmlReader.NodeType == XmlNodeType.Attribute)
				{
					messageToLog = string.Format("XML Schema Validation Error: {0}, Invalid attribute: {1} at position: {2}", e.Message, objXmlReader.Name, e.Exception.LinePosition);
				}
				// Encodes and decodes through UTF-8, which turns any unpaired surrogate in the
				// message into U+FFFD.
				byte[] bytes = Encoding.UTF8.GetBytes(messageToLog);
				messageToLog = Encoding.UTF8.GetString(bytes);
				// Every schema error shares this one summary, so the summary set shows it once
				// however many errors occur.
				XmlErrorListAdd("XML Schema Validation Errors");
				XmlErrorListStrAdd(new XmlError
				{
					errorType = ErrorType.VAL,
					errorLineNumber = e.Exception.LineNumber,
					errorMessage = messageToLog,
					errorCode = errorLineofXml
				});
			}
			e = null;
		}

		/// <summary>
		/// Copies Table elements into temp files of up to 1000 under a bare root of the same name,
		/// e.g. 2500 Tables give parts of 1000, 1000 and 500. It returns the temp paths in order.
		/// </summary>
		private static List<string> SplitXdocTempFiles(XDocument xdoc)
		{
			List<string> tempFileNames = new List<string>();
			XDocument xdocPart = new XDocument();
			int count = 0;
			int partNumber = 1000;

			XElement[] tabs = xdoc.Descendants("Table").ToArray();
			for (int i = 0; i < tabs.Count(); i++)
			{
				if (count == 0)
				{
					// A new part starts with an empty root; the inline schema and other root
					// content are not copied.
					xdocPart.Add(new XElement(xdoc.Root.Name));
				}
				if (count < partNumber)
				{
					// Adding an element that already has a parent clones it, so the source
					// document is left intact.
					xdocPart.Element(xdoc.Root.Name).Add(tabs[i]);
					count++;
					if (count == partNumber || (i + 1) == tabs.Count())
					{
						count = 0;
						string xmlFile = "";
						try
						{
							xmlFile = Path.GetTempFileName();
						}
						catch (IOException ioe)
						{
							XmlErrorListAdd(string.Format("An I/O error occurred while creating temp file for XDocument {0}.", count));
							throw new NewException(string.Format("An I/O error occurred while creating temp file for XDocument {0}. : {1}", count, ioe.Message), ioe.InnerException);
						}

						if (xmlFile != string.Empty)
						{
							tempFileNames.Add(xmlFile);
							xdocPart.Save(xmlFile);
						}
						xdocPart = new XDocument();
					}
				}
			}
			xdocPart = null;
			tabs = null;
			return tempFileNames;
		}

		/// <summary>
		/// Validates each temp part in order with the given reader settings, sharing one progress
		/// scale of 4 to 50 across all parts. It throws NewException if there are no parts or
		/// reading fails.
		/// </summary>
		private static void ValidateXdocArray(List<string> tempFileName, XmlWriterSettings xmlWriterSettings, XmlReaderSettings xmlReaderSettings)
		{
			int linesToSkipf = linesToSkip;
			totalTableCount = xdoc.Descendants("Table").Count();
			// xdoc is cleared here after its Table count is taken, so nothing later can read it.
			xdoc = null;

			tabCount = 0;
			if (tempFileName.Count() == 0)
			{
				throw new NewException(string.Format("No XDocuments for validation"));
			}
			for (int i = 0; i < tempFileName.Count(); i++)   // Loop through List with for
			{
				// Each part starts its line offset where the previous one left off.
				xmlReaderSettings.LineNumberOffset = linesToSkipf;
				using (XmlReader xReader = XmlReader.Create(tempFileName.ElementAt(i), xmlReaderSettings))
				{
					xReader.MoveToContent();
					lineInfo = 0;
					try
					{
						while (xReader.Read())
						{
							if (xReader.NodeType == XmlNodeType.Element && xReader.Name == "Table")
							{
								tabCount++;
								// Same 4-to-50 scale as Validate, but totalled over all parts; a
								// value above 50 throws.
								int progVal = (((tabCount) * 46) / totalTableCount) + 4;
								if (progVal > 50)
								{
									throw new NewException(string.Format("Progress exceed 50: {0}", progVal));
								}
								if ((progVal > valProCounter) && (!IsProgressUpdating))
								{
									SetProgress(progVal);
								}
							}
							else
							{
								if (xReader.NodeType == XmlNodeType.EndElement && xReader.Name == "Table")
								{
									// Remembers where the last Table of this part closed.
									lineInfo = (((IXmlLineInfo)xReader)).LineNumber;
								}
							}

						}
					}
					catch (System.InvalidOperationException ioe)
					{
						XmlErrorListAdd(string.Format("Invalid Operation Exception while reading XmlReader", ioe.Message));
						throw new NewException(string.Format("Invalid Operation Exception while reading XmlReader"), ioe.InnerException);
					}
					catch (System.Xml.XmlException xe)
					{
						XmlErrorListAdd(string.Format("An XmlException occurred while reading XmlReader", xe.Message));
						throw new NewException(string.Format("An XmlException occurred while reading XmlReader"), xe.InnerException);
					}
					if (xReader.EOF)
					{
						// After a part is fully read, the next offset is that closing line minus
						// one.
						linesToSkipf = lineInfo - 1;
					}
				}
			}
		}

		/// <summary>
		/// Splits a file into about splitValue parts in a new folder named after the file, beside
		/// it. Any existing folder of that name is deleted first, and the saved file names are
		/// returned without their folder path.
		/// </summary>
		internal static List<string> SplitXmlFileNoFiles(string path, int splitValue)
		{

			try
			{
				FileInfo fi = new FileInfo(path);
				string dir = fi.DirectoryName;
				string inPutFileName = Path.GetFileNameWithoutExtension(path);
				string newDir = Path.Combine(dir, inPutFileName);
				// Recursive delete: everything already in that folder is lost.
				if (Directory.Exists(newDir))
				{
					Directory.Delete(newDir, true);
				}
				DirectoryInfo di = Directory.CreateDirectory(newDir);

				var fileNames = new List<string>();

				XDocument xEle = new XDocument();
				int count = 0;
				int partNumber = 2000;
				int fileCount = 1;

				xdoc = new XDocument();

				try
				{
					xdoc = XDocument.Load(path, LoadOptions.SetLineInfo);
				}
				catch (Exception)
				{
					throw new NewException(string.Format("XML file loading error: XML file is not well formed."));
				}

				ValidationCounterReset();

				XElement[] tabs = xdoc.Descendants("Table").ToArray();

				// Chunk size is Table count / splitValue + 1, e.g. 10 Tables and splitValue 3 give
				// 4, so files of 4, 4 and 2. A splitValue of 0 throws and becomes "File Split
				// Failed".
				partNumber = xdoc.Descendants("Table").Count() / splitValue + 1;
				for (int i = 0; i < tabs.Count(); i++)
				{
					if (count == 0)
					{
						// Each part's root gets a copy of the original root's first child node
						// before the Tables.
						xEle.Add(new XElement(xdoc.Root.Name, xdoc.Root.FirstNode));
					}
					if (count < partNumber)
					{
						xEle.Element(xdoc.Root.Name).Add(tabs[i]);
						count++;
						if (count == partNumber || (i + 1) == tabs.Count())
						{
							count = 0;
							// Names run as "<name>_01.xml", "<name>_02.xml", and so on.
							string xmlPath = string.Format("{0}_{1:00}.{2}", inPutFileName, fileCount, "xml");
							string sPath = Path.Combine(di.FullName, xmlPath);
							fileNames.Add(xmlPath);
							xEle.Save(sPath);
							xEle = new XDocument();
							fileCount++;
						}
					}
				}
				xEle = null;
				tabs = null;
				return fileNames;
			}
			catch (Exception e)
			{
				throw new NewException(string.Format("{0}: {1}", "File Split Failed", e.Message));
			}
		}
		/// <summary>
		/// Same as SplitXmlFileNoFiles, but splitValue is the number of Tables per file, e.g. 10
		/// Tables and splitValue 3 give 3, 3, 3 and 1.
		/// </summary>
		internal static List<string> SplitXmlFile(string path, int splitValue)
		{

			try
			{
				FileInfo fi = new FileInfo(path);
				string dir = fi.DirectoryName;
				string inPutFileName = Path.GetFileNameWithoutExtension(path);
				string newDir = Path.Combine(dir, inPutFileName);
				if (Directory.Exists(newDir))
				{
					Directory.Delete(newDir, true);
				}

				DirectoryInfo di = Directory.CreateDirectory(newDir);

				var fileNames = new List<string>();

				XDocument xEle = new XDocument();
				int count = 0;
				// A splitValue of 0 or less never satisfies count < partNumber, so no part is
				// written and the list comes back empty.
				int partNumber = splitValue;
				int fileCount = 1;

				xdoc = new XDocument();

				try
				{
					xdoc = XDocument.Load(path, LoadOptions.SetLineInfo);
				}
				catch (Exception)
				{
					throw new NewException(string.Format("XML file loading error: XML file is not well formed."));
				}

				ValidationCounterReset();

				XElement[] tabs = xdoc.Descendants("Table").ToArray();

				for (int i = 0; i < tabs.Count(); i++)
				{
					if (count == 0)
					{
						xEle.Add(new XElement(xdoc.Root.Name, xdoc.Root.FirstNode));
					}
					if (count < partNumber)
					{
						xEle.Element(xdoc.Root.Name).Add(tabs[i]);
						count++;
						if (count == partNumber || (i + 1) == tabs.Count())
						{
							count = 0;
							string xmlPath = string.Format("{0}_{1:00}.{2}", inPutFileName, fileCount, "xml");
							string sPath = Path.Combine(di.FullName, xmlPath);
							fileNames.Add(xmlPath);
							xEle.Save(sPath);
							xEle = new XDocument();
							fileCount++;
						}
					}
				}
				xEle = null;
				tabs = null;
				return fileNames;
			}
			catch (Exception e)
			{
				throw new NewException(string.Format("{0}: {1}", "File Split Failed", e.Message));
			}
		}

		/// <summary>
		/// Merges the Table elements of all listed files under one NewDataSet root. It inserts the
		/// expected inline schema for the current file type after the opening tag and writes
		/// Xml_Combined_&lt;timestamp&gt;.xml beside the first file, returning that path.
		/// </summary>
		internal static string CombineXmlFiles(string[] fileList)
		{
			try
			{
				// An empty list throws here, and the exception is reported as "File Combining
				// Failed".
				FileInfo fi = new FileInfo(fileList[0]);
				XDocument combinedXDocument = new XDocument();
				List<XDocument> xdocList = new List<XDocument>();

				foreach (string tempStr in fileList)
				{
					try
					{
						xdocList.Add(XDocument.Load(tempStr, LoadOptions.SetLineInfo));
					}
					catch (Exception)
					{
						throw new NewException(string.Format("XML file loading error: XML file is not well formed. {0}", tempStr));
					}
				}
				string schemaAll = "";
				// The file type must be set; otherwise schemaAll stays empty and no schema lines
				// are inserted.
				switch (fileType)
				{
					case FileTypes.CTR:
						schemaAll = string.Join("\n", inlineSchemaCTR);
						break;
					case FileTypes.EFTIN:
						schemaAll = string.Join("\n", inlineSchemaEFTIN);
						break;
					case FileTypes.EFTOUT:
						schemaAll = string.Join("\n", inlineSchemaEFTOUT);
						break;
					case FileTypes.CTR_SB:
						schemaAll = string.Join("\n", inlineSchemaCTR_SB);
						break;
				}
				
				
				combinedXDocument.Add(new XElement("NewDataSet"));
				foreach (XDocument xdc in xdocList)
				{
					try
					{
						// Tables from every level of each file are added in list order; added
						// elements are cloned from their source documents.
						combinedXDocument.Element("NewDataSet").Add(xdc.Descendants("Table"));
					}
					catch (Exception)
					{
						throw new NewException(string.Format("Error in combining xml files {0}", xdc.ToString()));
					}
				}
				
				// Timestamp to the second, so two merges within the same second get the same name.
				string combinedFileName = string.Format("Xml_Combined_{0}.xml", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
				string sPath = Path.Combine(fi.DirectoryName, combinedFileName);
			

				try
				{
					using (var tempMemStrm = new MemoryStream())
					{
						XmlWriterSettings settings = new XmlWriterSettings();
						settings.Indent = true;
						settings.NewLineHandling = NewLineHandling.None;
						settings.Encoding = Encoding.UTF8;
						XmlWriter local_writer = XmlWriter.Create(tempMemStrm, settings);
						combinedXDocument.Save(local_writer);
						local_writer.Flush();

						tempMemStrm.Flush();
						tempMemStrm.Position = 0;
						string contents = new System.IO.StreamReader(tempMemStrm).ReadToEnd();
						// The schema is spliced in as text after each "<NewDataSet>" tag, since
						// the root is written without it.
						string xdReplaced = contents.Replace("<NewDataSet>", string.Format("<NewDataSet>{0}{1}", Environment.NewLine, schemaAll));
						File.WriteAllText(sPath, xdReplaced);
					} 
				}
				catch (Exception ef)
				{
					throw new NewException(string.Format("Saving new XML file created failed {0}{1}", Environment.NewLine, ef.Message));
				}
				return sPath;
				
			}
			catch (Exception e)
			{
				throw new NewException(string.Format("{0}: {1}", "File Combining Failed", e.Message));
			}
		}
		/// <summary>
		/// Rewrites the lines in place and returns the same array. It changes bare &amp;, quotes
		/// and apostrophes, angle brackets inside simple element values, and characters outside
		/// printable ASCII.
		/// </summary>
		internal static string[] ReplaceSplChars(string[] xmlLines)
		{
			// Finds every character outside space through tilde.
			Regex regexAscciiCheck = new Regex(@"[^ -~]");
			Regex xmlUnacceptable = new Regex(@"&(?!(?:apos|quot|[gl]t|amp);|#)");
			Regex quoteSpl = new Regex("‘|’|'|&apos;");
			Regex xmlValueRegex = new Regex(@"(?<spaces>\s*)(?<startTag><[A-Za-z1-3]+>)(?<value>.*)(?<endTag><\/[A-Za-z1-3]+>)");
			Regex doubleQuoteSplWithVal = new Regex("\"|“|”");
			Regex tagRCh = new Regex(">");
			Regex tagLCh = new Regex("<");
			Regex xmlWithValue = new Regex("\"|“|”|>|<");
			IDictionary<string, string> chValue = AsciiKeyValuePairs();
			for (int i = 0; i < xmlLines.Count(); i++)
			{
				if (xmlLines[i] != string.Empty)
				{
					// Non-ASCII matches are collected before any replacement, so characters
					// already replaced by the earlier steps make their later Replace a no-op.
					MatchCollection AsciiChar = regexAscciiCheck.Matches(xmlLines[i]);
					MatchCollection unacceptableChars = xmlUnacceptable.Matches(xmlLines[i]);
					MatchCollection quoteSplChr = quoteSpl.Matches(xmlLines[i]);
					if (unacceptableChars.Count > 0)
					{
						// Only the & itself is replaced, e.g. "A & B" becomes "A &amp; B".
						xmlLines[i] = xmlUnacceptable.Replace(xmlLines[i], "&amp;");
					}
					if (quoteSplChr.Count > 0)
					{
						// Single quotes of every kind, and &apos;, become a space.
						xmlLines[i] = quoteSpl.Replace(xmlLines[i], " ");
					}
					// Quotes and angle brackets are escaped only inside a simple one-line value.
					// For example, "  <Tel>01 > 2</Tel>" becomes "  <Tel>01 &gt; 2</Tel>", and the
					// leading spaces and tags are kept.
					GroupCollection nodeValues = xmlValueRegex.Match(xmlLines[i]).Groups;
					if (nodeValues["value"].Success)
					{
						string xmlValue = nodeValues["value"].Value;

						MatchCollection xmlStringNodeCheckCol = xmlWithValue.Matches(nodeValues["value"].Value);

						if (xmlStringNodeCheckCol.Count > 0)
						{
							xmlValue = doubleQuoteSplWithVal.Replace(xmlValue, "&quot;");
							xmlValue = tagRCh.Replace(xmlValue, "&gt;");
							xmlValue = tagLCh.Replace(xmlValue, "&lt;");
							xmlLines[i] = string.Format("{0}{1}{2}{3}", nodeValues["spaces"].Value, nodeValues["startTag"].Value, xmlValue, nodeValues["endTag"].Value);
						}
					}
					// Each non-ASCII character is replaced by its mapped text, or removed when the
					// map has no entry; Replace changes every occurrence on the line.
					if (AsciiChar.Count > 0)
					{
						foreach (Match AsciiCharMatch in AsciiChar)
						{
							if (chValue.Keys.Where(kvp => kvp == AsciiCharMatch.Value).Count() == 1)
							{
								xmlLines[i] = xmlLines[i].Replace(AsciiCharMatch.Value, chValue.Where(kvp => kvp.Key == AsciiCharMatch.Value).FirstOrDefault().Value);
							}
							else
							{
								xmlLines[i] = xmlLines[i].Replace(AsciiCharMatch.Value, string.Empty);
							}
						}
					}

				}
			}
			return xmlLines;
		}

		/// <summary>
		/// Maps characters outside printable ASCII to ASCII text. Replacements that contain XML
		/// special characters are already written as entities, e.g. "«" maps to "&amp;lt;&amp;lt;".
		/// A repeated key would make Add throw.
		/// </summary>
		private static IDictionary<string, string> AsciiKeyValuePairs()
		{
			//https://en.wikipedia.org/wiki/Windows-1252
			Dictionary<string, string> ReplaceCharMap = new Dictionary<string, string>();
			ReplaceCharMap.Add("€", "E");
			ReplaceCharMap.Add("‚", ",");
			ReplaceCharMap.Add("ƒ", "f");
			ReplaceCharMap.Add("„", "&quot;");
			ReplaceCharMap.Add("…", ".");
			ReplaceCharMap.Add("†", "+");
			ReplaceCharMap.Add("‡", "+");
			ReplaceCharMap.Add("ˆ", "^");
			ReplaceCharMap.Add("‰", "%");
			ReplaceCharMap.Add("Š", "S");
			ReplaceCharMap.Add("Œ", "OE");
			ReplaceCharMap.Add("Ž", "Z");
			ReplaceCharMap.Add("‘", "\"");
			ReplaceCharMap.Add("’", "\"");
			ReplaceCharMap.Add("“", "\"");
			ReplaceCharMap.Add("”", "\"");
			ReplaceCharMap.Add("•", " ");
			ReplaceCharMap.Add("–", "-");
			ReplaceCharMap.Add("—", "-");
			ReplaceCharMap.Add("˜", "~");
			ReplaceCharMap.Add("™", " ");
			ReplaceCharMap.Add("š", "s");
			ReplaceCharMap.Add("›", "&gt;");
			ReplaceCharMap.Add("œ", "oe");
			ReplaceCharMap.Add("ž", "z");
			ReplaceCharMap.Add("Ÿ", "Y");
			ReplaceCharMap.Add("¡", "!");
			ReplaceCharMap.Add("¢", "c");
			ReplaceCharMap.Add("£", "P");
			ReplaceCharMap.Add("¤", " ");
			ReplaceCharMap.Add("¥", "Y");
			ReplaceCharMap.Add("¦", "|");
			ReplaceCharMap.Add("§", "S");
			ReplaceCharMap.Add("¨", " ");
			ReplaceCharMap.Add("©", " ");
			ReplaceCharMap.Add("ª", "a");
			ReplaceCharMap.Add("«", "&lt;&lt;");
			ReplaceCharMap.Add("¬", " ");
			ReplaceCharMap.Add("®", " ");
			ReplaceCharMap.Add("¯", "-");// OVERLINE
			ReplaceCharMap.Add("°", " ");
			ReplaceCharMap.Add("±", "+/-");
			ReplaceCharMap.Add("²", "^2");
			ReplaceCharMap.Add("³", "^3");
			ReplaceCharMap.Add("´", "`");
			ReplaceCharMap.Add("µ", "mu");
			ReplaceCharMap.Add("¶", " ");
			ReplaceCharMap.Add("·", ".");
			ReplaceCharMap.Add("¸", ",");
			ReplaceCharMap.Add("¹", "^1");
			ReplaceCharMap.Add("º", " ");
			ReplaceCharMap.Add("»", "&gt;&gt;");
			ReplaceCharMap.Add("¼", "1/4");
			ReplaceCharMap.Add("½", "1/2");
			ReplaceCharMap.Add("¾", "3/4");
			ReplaceCharMap.Add("¿", "?");
			ReplaceCharMap.Add("À", "A");
			ReplaceCharMap.Add("Á", "A");
			ReplaceCharMap.Add("Â", "A");
			ReplaceCharMap.Add("Ã", "A");
			ReplaceCharMap.Add("Ä", "A");
			ReplaceCharMap.Add("Å", "A");
			ReplaceCharMap.Add("Æ", "AE");
			ReplaceCharMap.Add("Ç", "C");
			ReplaceCharMap.Add("È", "E");
			ReplaceCharMap.Add("É", "E");
			ReplaceCharMap.Add("Ê", "E");
			ReplaceCharMap.Add("Ë", "E");
			ReplaceCharMap.Add("Ì", "I");
			ReplaceCharMap.Add("Í", "I");
			ReplaceCharMap.Add("Î", "I");
			ReplaceCharMap.Add("Ï", "I");
			ReplaceCharMap.Add("Ð", "D");
			ReplaceCharMap.Add("Ñ", "N");
			ReplaceCharMap.Add("Ò", "O");
			ReplaceCharMap.Add("Ó", "O");
			ReplaceCharMap.Add("Ô", "O");
			ReplaceCharMap.Add("Õ", "O");
			ReplaceCharMap.Add("Ö", "O");
			ReplaceCharMap.Add("×", "x");
			ReplaceCharMap.Add("Ø", "O");
			ReplaceCharMap.Add("Ù", "U");
			ReplaceCharMap.Add("Ú", "U");
			ReplaceCharMap.Add("Û", "U");
			ReplaceCharMap.Add("Ü", "U");
			ReplaceCharMap.Add("Ý", "Y");
			ReplaceCharMap.Add("Þ", "P");
			ReplaceCharMap.Add("ß", "B");
			ReplaceCharMap.Add("à", "a");
			ReplaceCharMap.Add("á", "a");
			ReplaceCharMap.Add("â", "a");
			ReplaceCharMap.Add("ã", "a");
			ReplaceCharMap.Add("ä", "a");
			ReplaceCharMap.Add("å", "a");
			ReplaceCharMap.Add("æ", "ae");
			ReplaceCharMap.Add("ç", "c");
			ReplaceCharMap.Add("è", "e");
			ReplaceCharMap.Add("é", "e");
			ReplaceCharMap.Add("ê", "e");
			ReplaceCharMap.Add("ë", "e");
			ReplaceCharMap.Add("ì", "i");
			ReplaceCharMap.Add("í", "i");
			ReplaceCharMap.Add("î", "i");
			ReplaceCharMap.Add("ï", "i");
			ReplaceCharMap.Add("ð", "o");
			ReplaceCharMap.Add("ñ", "n");
			ReplaceCharMap.Add("ò", "o");
			ReplaceCharMap.Add("ó", "o");
			ReplaceCharMap.Add("ô", "o");
			ReplaceCharMap.Add("õ", "o");
			ReplaceCharMap.Add("ö", "o");
			ReplaceCharMap.Add("÷", "/");
			ReplaceCharMap.Add("ø", "o");
			ReplaceCharMap.Add("ù", "u");
			ReplaceCharMap.Add("ú", "u");
			ReplaceCharMap.Add("û", "u");
			ReplaceCharMap.Add("ü", "u");
			ReplaceCharMap.Add("ý", "y");
			ReplaceCharMap.Add("þ", "p");
			ReplaceCharMap.Add("ÿ", "y");
			return ReplaceCharMap;
		}
	}
}
