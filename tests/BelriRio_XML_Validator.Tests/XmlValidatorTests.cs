using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Xunit;

// XmlValidator keeps its state in static fields
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvoZa
{
    // Runs from the build output folder, as the program does: the XSD files are opened relative to it
    public class XmlValidatorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder and
        /// Dispose removes it.
        /// </summary>
        private readonly string tempDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            // Recursive, because splitting writes a subfolder of parts into this folder.
            Directory.Delete(this.tempDir, true);
        }

        private string CopyToTemp(string dataFile, string fileName)
        {
            string path = Path.Combine(this.tempDir, fileName);
            File.Copy(Path.Combine("Data", dataFile), path);
            return path;
        }

        private string WriteToTemp(string fileName, IEnumerable<string> lines)
        {
            string path = Path.Combine(this.tempDir, fileName);
            File.WriteAllLines(path, lines);
            return path;
        }

        private static string[] SchemaLines(string path)
        {
            // Keeps just the lines that open or close an xs: element, so the inline schema can be
            // compared on its own.
            return File.ReadAllLines(path).Where(l => l.Contains("<xs:") || l.Contains("</xs:")).Select(l => l.Trim()).ToArray();
        }

        private static DoWorkEventArgs Validate(string fileType, string xmlFile, int year = 2026, int month = 11, BackgroundWorker worker = null)
        {
            // Configuration, file type and path are reloaded on every call, since earlier tests
            // leave them in static fields.
            XmlValidator.LoadXsdConfigurations();
            XmlValidator.SetXmlFileType((XmlValidator.FileTypes)Enum.Parse(typeof(XmlValidator.FileTypes), fileType));
            XmlValidator.SetXmlPath(xmlFile);
            var doWorkEventArgs = new DoWorkEventArgs(null);
            XmlValidator.Validate(7010, year, month, 1, worker ?? new BackgroundWorker(), doWorkEventArgs);
            return doWorkEventArgs;
        }

        private static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                // Uppercase hex with the dashes removed, the form the validator's hash code is
                // compared in.
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
            }
        }

        [Fact]
        public void CleanFileReplacesSpecialCharacters()
        {
            // The apostrophe becomes a space, the markup characters become entities, accented
            // letters lose their accents and the Thai letters are dropped.
            string[] cleaned = XmlValidator.ReplaceSplChars(new[]
            {
                "    <CusLastName>O'Neil</CusLastName>",
                "    <BranchName>Sales & Service</BranchName>",
                "    <TxnDetails>Rate > 5 \"fixed\"</TxnDetails>",
                "    <AddressLine2>Caf\u00e9 \u00c5s</AddressLine2>",
                "    <Nationality>\u0e44\u0e17\u0e22Thai</Nationality>"
            });

            Assert.Equal(new[]
            {
                "    <CusLastName>O Neil</CusLastName>",
                "    <BranchName>Sales &amp; Service</BranchName>",
                "    <TxnDetails>Rate &gt; 5 &quot;fixed&quot;</TxnDetails>",
                "    <AddressLine2>Cafe As</AddressLine2>",
                "    <Nationality>Thai</Nationality>"
            }, cleaned);
        }

        [Fact]
        public void SplitByNumberOfFilesSharesTheRecords()
        {
            string path = this.CopyToTemp("CTR_Faults.xml", "Return.xml");

            List<string> parts = XmlValidator.SplitXmlFileNoFiles(path, 2);

            Assert.Equal(new[] { "Return_01.xml", "Return_02.xml" }, parts);
            // Parts are returned as bare file names and written to a folder named after the source
            // file without its extension.
            var tables = parts.Select(p => XDocument.Load(Path.Combine(this.tempDir, "Return", p)).Descendants("Table").ToList()).ToList();
            // Three records over two files puts the extra record in the first part.
            Assert.Equal(new[] { 2, 1 }, tables.Select(t => t.Count));
            Assert.Equal(new[] { "TR0001", "TR0002", "TR0003" }, tables.SelectMany(t => t).Select(t => t.Element("TranReference").Value));
        }

        [Fact]
        public void SplitByNumberOfRecordsKeepsTheInlineSchema()
        {
            string path = this.CopyToTemp("CTR_Faults.xml", "Return.xml");

            List<string> parts = XmlValidator.SplitXmlFile(path, 1);

            Assert.Equal(new[] { "Return_01.xml", "Return_02.xml", "Return_03.xml" }, parts);
            foreach (string part in parts)
            {
                XElement root = XDocument.Load(Path.Combine(this.tempDir, "Return", part)).Root;
                Assert.Equal("schema", ((XElement)root.FirstNode).Name.LocalName);
                Assert.Single(root.Elements("Table"));
            }
        }

        [Fact]
        public void CombineHoldsEveryTableAndTheInlineSchemaOfTheFileType()
        {
            string first = this.CopyToTemp("EFTIN.xml", "a.xml");
            string second = this.CopyToTemp("EFTIN.xml", "b.xml");
            XmlValidator.SetXmlFileType(XmlValidator.FileTypes.EFTIN);

            string combined = XmlValidator.CombineXmlFiles(new[] { first, second });

            Assert.Equal(this.tempDir, Path.GetDirectoryName(combined));
            // Each EFTIN copy holds two records, so the combined file holds four.
            Assert.Equal(4, XDocument.Load(combined).Descendants("Table").Count());
            // Only trimmed schema lines are compared, so indentation and non-schema lines don't
            // affect the result.
            Assert.Equal(SchemaLines(first), SchemaLines(combined));
        }

        [Theory]
        [InlineData("CTR")]
        [InlineData("CTR_SB")]
        [InlineData("EFTIN")]
        [InlineData("EFTOUT")]
        public void ValidFileOfEachTypeHasNoErrors(string fileType)
        {
            Validate(fileType, Path.Combine("Data", fileType + ".xml"));

            Assert.Empty(XmlValidator.GetXmlErrorList());
            Assert.Empty(XmlValidator.GetXmlErrorListStr());
            Assert.Equal(2, XmlValidator.GetRecordCount());
        }

        [Fact]
        public void ValidFileMd5CodeJoinsTheFileAndSchemaHashes()
        {
            Validate("CTR", "Data/CTR.xml");

            // The expected code is the MD5 of the two uppercase hex hashes (32 characters each)
            // joined and read as ASCII, not a hash of the combined bytes.
            string expected = Md5(Encoding.ASCII.GetBytes(Md5(File.ReadAllBytes("Data/CTR.xml")) + Md5(File.ReadAllBytes("CTR.xsd"))));
            Assert.Equal(expected, XmlValidator.GetValidFileMd5HashCode());
        }

        [Fact]
        public void EachFaultIsReportedWithItsTypeAndLine()
        {
            Validate("CTR", "Data/CTR_Faults.xml");

            var errors = XmlValidator.GetXmlErrorListStr();
            var expected = new[]
            {
                (XmlValidator.ErrorType.BSR, 57, "Instituiton Code invalid."),
                (XmlValidator.ErrorType.VAL, 62, "Empty mandatory field"),
                (XmlValidator.ErrorType.VAL, 63, "At position(s); 5: $, Invalid Characters: $"),
                (XmlValidator.ErrorType.SPL, 64, "Replace ' with ' '(space)"),
                (XmlValidator.ErrorType.SPL, 66, "Unacceptable ASCII characters"),
                (XmlValidator.ErrorType.BSR, 67, "Field 'BusinessType' invalid, contains generic terms."),
                (XmlValidator.ErrorType.BSR, 74, "Value Date invalid"),
                (XmlValidator.ErrorType.BSR, 76, "Amount cannot be less than 1000000.00 for LKR transactions."),
                (XmlValidator.ErrorType.BSR, 79, "Address is inadequate")
            };
            foreach (var (errorType, line, message) in expected)
            {
                Assert.Contains(errors, e => e.errorType == errorType && e.errorLineNumber == line && e.errorMessage.Contains(message));
            }
            Assert.DoesNotContain(errors, e => e.errorLineNumber < 56);
            Assert.Equal(3, XmlValidator.GetRecordCount());
        }

        [Fact]
        public void RecordsWithoutAMandatoryFieldKeepTheBusinessRules()
        {
            // the USD record loses its currency code, the LKR record its first address line
            string path = this.WriteToTemp("MissingFields.xml", File.ReadAllLines("Data/CTR_Faults.xml").Where(l => !l.Contains("<CurCode>USD</CurCode>") && !l.Contains("<AddressLine1>No 1</AddressLine1>")));

            Validate("CTR", path);

            var errors = XmlValidator.GetXmlErrorListStr();
            // Line numbers refer to the shortened file, so they differ from those in the full
            // fault file.
            Assert.Contains(errors, e => e.errorType == XmlValidator.ErrorType.BSR && e.errorLineNumber == 69 && e.errorMessage.Contains("Address is inadequate"));
            Assert.Contains(errors, e => e.errorType == XmlValidator.ErrorType.BSR && e.errorLineNumber == 75 && e.errorMessage.Contains("Amount cannot be less than 1000000.00"));
        }

        [Fact]
        public void MissingInlineSchemaIsReported()
        {
            // Drops every line containing xs:, which removes the whole inline schema.
            string path = this.WriteToTemp("NoSchema.xml", File.ReadAllLines("Data/CTR.xml").Where(l => !l.Contains("xs:")));

            Validate("CTR", path);

            Assert.Contains(XmlValidator.GetXmlErrorListStr(), e => e.errorType == XmlValidator.ErrorType.VAL && e.errorMessage == "Inline XML Schema missing");
        }

        [Fact]
        public void InlineSchemaOfAnotherTypeIsReported()
        {
            // The EFTIN file carries its own inline schema, which has a different line count from
            // the CTR one.
            Validate("CTR", "Data/EFTIN.xml");

            Assert.Contains(XmlValidator.GetXmlErrorListStr(), e => e.errorType == XmlValidator.ErrorType.VAL && e.errorMessage == "Inline XML Schema mismatch (No. of lines)");
        }

        [Fact]
        public void RawAmpersandIsSpecialCharacterAndNotWellFormed()
        {
            // The raw ampersand is reported as a special character and also makes the file fail to
            // load as XML.
            string path = this.WriteToTemp("Ampersand.xml", File.ReadAllLines("Data/CTR.xml").Select(l => l.Replace("Colombo 01", "Colombo & Co")));

            Validate("CTR", path);

            Assert.Contains(XmlValidator.GetXmlErrorListStr(), e => e.errorType == XmlValidator.ErrorType.SPL && e.errorLineNumber == 52 && e.errorMessage == "Validation Error: Replace & with &amp; .");
            Assert.Contains("XML file loading error: XML file is not well formed.", XmlValidator.GetXmlErrorList());
        }

        [Theory]
        [InlineData(2014, 11, "Invalid Reporting Year")]
        [InlineData(2026, 13, "Invalid Reporting Month")]
        public void ReportingPeriodOutOfRangeStopsValidation(int year, int month, string message)
        {
            var exception = Assert.Throws<NewException>(() => Validate("CTR", "Data/CTR.xml", year, month));

            Assert.Equal(message, exception.Message);
        }

        [Fact]
        public void SchemaWithAnotherHashStopsValidation()
        {
            // Taken as a full path before the current directory moves, so the XML file is still
            // found after the switch.
            string xmlFile = Path.GetFullPath("Data/CTR.xml");
            string currentDirectory = Directory.GetCurrentDirectory();
            // The trailing space changes the file's hash without changing its schema content; the
            // copy is read because the temp folder becomes the current directory.
            File.WriteAllText(Path.Combine(this.tempDir, "CTR.xsd"), File.ReadAllText("CTR.xsd") + " ");
            Directory.SetCurrentDirectory(this.tempDir);
            try
            {
                var exception = Assert.Throws<NewException>(() => Validate("CTR", xmlFile));

                Assert.Equal("Hashcode of XSD file CTR.xsd does not match.", exception.Message);
            }
            finally
            {
                // Restored even on failure, because every other test opens Data and the XSD files
                // relative to the build output folder.
                Directory.SetCurrentDirectory(currentDirectory);
            }
        }

        [Fact]
        public void PendingCancellationStopsValidation()
        {
            var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
            // Cancelling before any work starts leaves CancellationPending set. CancelAsync throws
            // unless WorkerSupportsCancellation is true.
            worker.CancelAsync();

            DoWorkEventArgs doWorkEventArgs = Validate("CTR", "Data/CTR.xml", worker: worker);

            Assert.True(doWorkEventArgs.Cancel);
        }
    }
}
