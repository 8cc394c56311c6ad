/*
 * Runs a Windows Forms front end that checks XML report files against XSD configurations held by
 * the static XmlValidator, and offers tools to clean, split and combine such files. The user picks
 * a file, institution code, year, month, reporting half and file type. The Validate button packs
 * these into a dictionary and hands it to a BackgroundWorker, whose DoWork calls
 * XmlValidator.Validate off the UI thread. XmlValidator's CounterIncreased event is turned into
 * ReportProgress calls that move the progress bar. RunWorkerCompleted then renders the summary,
 * MD5 hash and error grid from XmlValidator's static state. The file type radio buttons and the
 * stock broker box push their choice into XmlValidator as soon as they change, so validation,
 * splitting and combining all read the same current type.
 */
using System;
using System.Text;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security;

namespace SelvoZa
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Full path of the chosen XML file. It stays null until a file is accepted in the open
        /// dialog, and btnClear_Click sets it back to null; the Validate checks test for null.
        /// </summary>
        private string xmlFilePath;
        /// <summary>
        /// Reporting period selector: 1 = first half (days 1 to 15), 2 = second half (day 16 to
        /// month end), 3 = whole month. It is set by radioButtonsHalf_CheckedChanged, passed to the
        /// worker, and read again when the period text is formatted.
        /// </summary>
        private int reportingHalf;

        /// <summary>
        /// Readable file type shown in the summary; the radio button and stock broker handlers keep
        /// it in step with XmlValidator's file type.
        /// </summary>
        private string fileType;

        public FormMain()
        {
            this.InitializeComponent();
            // load configuration at startup
            try
            {
                // XSD configurations must be loaded before anything else uses XmlValidator. If
                // this call or the year fill throws, the error is shown and Close is called, but
                // the rest of the constructor still runs.
                XmlValidator.LoadXsdConfigurations();
                // The year list holds the current year and the two before it, oldest first: for a
                // current year N, Range(N - 2, 3) yields N-2, N-1, N.
                int currentYear = DateTime.Now.Year;
                foreach (var y in Enumerable.Range(currentYear - 2, 3))
                {
                    this.comboBoxYear.Items.Add(y);
                }
            }
            catch (Exception er)
            {
                MessageBox.Show($"Error in loading XSD Configurations: {er.Message}", "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.Close();
            }

            // select 1st as default file type
            XmlValidator.SetXmlFileType(XmlValidator.FileTypes.CTR);
            // The designer checks CTR and 1st Half before their CheckedChanged handlers are
            // attached, so no event fires for them; the matching XmlValidator type, fileType and
            // reportingHalf are therefore set here directly.
            this.fileType = "CTR";
            this.radioButton1stHalf.Checked = true;
            this.reportingHalf = 1;

            // select number of files as default split type
            this.radioButtonNoFiles.Checked = true;

            // disable copy md5 button until a file is validated
            this.btnCopyMD5.Enabled = false;

            // add validation progress events
            XmlValidator.CounterIncreased += this.ValidationCounterIncreased;
            XmlValidator.CounterReachedLimit += this.ValidationCounterReachedLimit;

            // Handlers and flags are set before any RunWorkerAsync call. ReportProgress throws
            // unless WorkerReportsProgress is true, and CancelAsync throws unless
            // WorkerSupportsCancellation is true.
            this.backgroundWorker1.DoWork += this.BackgroundWorker1_DoWork;
            this.backgroundWorker1.ProgressChanged += this.BackgroundWorker1_ProgressChanged;
            this.backgroundWorker1.RunWorkerCompleted += this.BackgroundWorker1_RunWorkerCompleted;

            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Guards the progress update in BackgroundWorker1_ProgressChanged. Together with
        /// XmlValidator.IsProgressUpdating, it skips a report that arrives while a previous one is
        /// still redrawing.
        /// </summary>
        static readonly object locker = new object();

        /// <summary>
        /// Runs on the UI thread once the worker ends, and every branch restores the Validate
        /// button and cursor. The branches go Error, then Cancelled, then success, because reading
        /// e.Result throws when the work failed or was cancelled.
        /// </summary>
        void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Show error message if any.
                MessageBox.Show(e.Error.Message, "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                this.btn_validate.Enabled = true;
                this.btn_validate.Text = "Validate";
                this.Cursor = Cursors.Default;
            }
            else if (e.Cancelled)
            {
                // Next, handle the case where the user canceled 
                // the operation.
                // Note that due to a race condition in 
                // the DoWork event handler, the Cancelled
                // flag may not have been set, even though
                // CancelAsync was called.
                labelMd5.Text = "Validation Cancelled";
                MessageBox.Show("Validation Cancelled", "Cancelled", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                
                this.btn_validate.Enabled = true;
                this.btn_validate.Text = "Validate";
                this.Cursor = Cursors.Default;
                // Resetting the bar and the percent label means no partial progress stays visible
                // after a cancel.
                progressBarVal.Value = 0;
                labelPercent.ResetText();
            }
            else
            {
                // Finally, handle the case where the operation 
                // succeeded.
                this.btn_validate.Enabled = true;
                this.btn_validate.Text = "Validate";
                this.Cursor = Cursors.Default;

                // show validation result
                var resultDic = e.Result as Dictionary<string, int>;
                // e.Result is the dictionary that btn_validate_Click passed in and DoWork handed
                // back, so the instCode, year and month keys exist here.
                int instCode = resultDic["instCode"];
                int year = resultDic["year"];
                int month = resultDic["month"];
                string fromDate = "";
                // The placeholders are year, month, first day and last day. For month 4 of year Y,
                // reportingHalf 2 gives "Y/04/16 - Y/04/30" and reportingHalf 3 gives "Y/04/01 -
                // Y/04/30". DaysInMonth makes February and 30-day months end on their real last
                // day.
                string dateRangeFormat = @"{0}/{1:00}/{2:00} - {0}/{1:00}/{3:00}";
                // reportingHalf is read from the field at completion time, not from the
                // dictionary, so the text follows the period button checked at that moment.
                if (this.reportingHalf == 1)
                {
                    fromDate = string.Format(dateRangeFormat, year, month, 1, 15);
                }
                else if (this.reportingHalf == 2)
                {
                    fromDate = string.Format(dateRangeFormat, year, month, 16, DateTime.DaysInMonth(year, month));
                }
                else if (this.reportingHalf == 3)
                {
                    fromDate = string.Format(dateRangeFormat, year, month, 1, DateTime.DaysInMonth(year, month));
                }

                this.textBox_result.AppendText($"Institution Code: {instCode}{Environment.NewLine}");
                this.textBox_result.AppendText($"XML File: {this.xmlFilePath}{Environment.NewLine}");
                this.textBox_result.AppendText($"Selected File Type: {this.fileType}{Environment.NewLine}");
                this.textBox_result.AppendText($"Reporting Period {fromDate}{Environment.NewLine}");
                this.textBox_result.AppendText($"Number of records: {XmlValidator.GetRecordCount()}{Environment.NewLine}");
                this.textBox_result.AppendText(Environment.NewLine);

                string message = "";
                // An empty error list is the only case that shows an MD5 hash and enables Copy
                // MD5. Otherwise the label shows the failure text and the button is disabled, so
                // that text can't be copied as a hash.
                if (XmlValidator.GetXmlErrorList().Count() == 0)
                {
                    message = "No errors in the xml file. MD5 Hash code generated.";
                    this.textBox_result.AppendText(message);
                    this.labelMd5.Text = XmlValidator.GetValidFileMd5HashCode();
                    this.btnCopyMD5.Enabled = true;

                    MessageBox.Show($"Validation Completed! {XmlValidator.GetValidationCounterValue()}%" +
                                    $"{Environment.NewLine}{message}", "Validation",
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    message = "Errors Found. Invalid xml file";
                    this.labelMd5.Text = message;
                    this.btnCopyMD5.Enabled = false;
                    MessageBox.Show($"Validation Completed! {XmlValidator.GetValidationCounterValue()}%" +
                                    $"{Environment.NewLine}{message}", "Validation",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // validation error results to textbox
                var sb = new StringBuilder();
                // Errors are appended to the text box in batches of 50 rather than one AppendText
                // per error. Trace: items 1 to 50 fill the buffer. Item 51 finds chunkCounter at
                // 50, so it flushes the first 50, resets the counter to 1 and starts a new buffer
                // with itself. The next flush happens at item 101.
                int chunkSize = 50;
                int chunkCounter = 0;
                int i = 0;
                // i is declared outside the loop so that afterwards it equals the error count, and
                // the business type summary line is numbered as the next entry.
                for (; i < XmlValidator.GetXmlErrorList().Count(); i++)
                {
                    string val = XmlValidator.GetXmlErrorList().ElementAt(i);
                    if (chunkCounter++ < chunkSize)
                    {
                        sb.Append($"{i + 1}) {val}{Environment.NewLine}");
                    }
                    else
                    {
                        chunkCounter = 1;
                        this.textBox_result.AppendText(sb.ToString());
                        sb.Clear();
                        sb.Append($"{i + 1}) {val}{Environment.NewLine}");
                    }
                }

                // A leftover buffer exists only when at least one error was listed, so the
                // business type summary is written only for files with errors.
                if (sb.Length > 0)
                {
                    this.textBox_result.AppendText(sb.ToString());
                    // Counts BSR errors whose message flags generic terms and whose code text
                    // mentions BusinessType, SenderBusiness or ReceiverBusiness.
                    int errorCount = XmlValidator.GetXmlErrorListStr().Where(ro => (ro.errorType == XmlValidator.ErrorType.BSR &&
                                                           ro.errorMessage.Contains("contains generic terms") &&
                                                           (ro.errorCode.Contains("BusinessType") ||
                                                      ro.errorCode.Contains("SenderBusiness") ||
                                                      ro.errorCode.Contains("ReceiverBusiness"))
                                                           )).Count();
                    if (errorCount > 0)
                    {
                        // Converting to decimal keeps the fraction: 3 such errors in 200 records
                        // gives 3 / 200 * 100 = 1.50 %.
                        decimal errPerc =
                            Convert.ToDecimal(errorCount) / Convert.ToDecimal(XmlValidator.GetRecordCount()) * 100;
                        this.textBox_result.AppendText($"{i + 1}) Business type error count: {errorCount}, ({errPerc:0.00} %)");
                    }
                }

                // populate data grid with validation errors
                // begin cursor processes
                Cursor.Current = Cursors.WaitCursor;
                // The query below captures rowId and increments it as each row is produced, so
                // Row_ID runs 1..n in line number order. The query is deferred, so it must be
                // enumerated only once; a second pass would keep counting from the last value.
                int rowId = 0;
                var table = new DataTable();
                table.Columns.Add(new DataColumn { DataType = Type.GetType("System.Int32"), ColumnName = "Row_ID" });
                table.Columns.Add(new DataColumn { DataType = Type.GetType("System.Int32"), ColumnName = "Line_No" });
                table.Columns.Add(new DataColumn { DataType = Type.GetType("System.String"), ColumnName = "Error_Type" });
                table.Columns.Add(new DataColumn { DataType = Type.GetType("System.String"), ColumnName = "Error_Message" });
                table.Columns.Add(new DataColumn { DataType = Type.GetType("System.String"), ColumnName = "Error_Line" });
                // Sorting by errorLineNumber puts the grid in file order, whatever order the
                // errors were collected in.
                var data = from row in XmlValidator.GetXmlErrorListStr().OrderBy(row => row.errorLineNumber)
                           select new
                           {
                               Row_ID = ++rowId,
                               Line_No = row.errorLineNumber,
                               Error_Type = row.errorType.ToString(),
                               Error_Message = row.errorMessage,
                               Error_Line = row.errorCode.Trim()
                           };
                foreach (var b in data)
                {
                    var row = table.NewRow();
                    row["Row_ID"] = b.Row_ID;
                    row["Line_No"] = b.Line_No;
                    row["Error_Type"] = b.Error_Type;
                    row["Error_Message"] = b.Error_Message;
                    row["Error_Line"] = b.Error_Line;
                    table.Rows.Add(row);
                }

                // Column widths can only be set after binding, because the grid generates its
                // columns from the DataTable at that point.
                this.dataGridViewErrors.DataSource = table;
                this.dataGridViewErrors.Columns["Row_ID"].Width = 50;
                this.dataGridViewErrors.Columns["Line_No"].Width = 55;
                this.dataGridViewErrors.Columns["Error_Type"].Width = 60;
                this.dataGridViewErrors.Columns["Error_Message"].Width = 300;
                this.dataGridViewErrors.Columns["Error_Line"].Width = 400;
                Cursor.Current = Cursors.Default;
                // END cursor processes

            }
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. If a previous update is still
        /// flagged as running, this report is dropped; a later report carries a newer percentage
        /// anyway.
        /// </summary>
        void BackgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (XmlValidator.IsProgressUpdating)
                return;

            lock (locker)
            {
                XmlValidator.IsProgressUpdating = true;
                // The explicit Update and Refresh calls repaint at once instead of waiting for the
                // message loop, so the bar and label move while reports keep arriving.
                this.progressBarVal.Value = e.ProgressPercentage;
                this.labelPercent.Text = $"{e.ProgressPercentage}%";
                this.progressBarVal.Update();
                this.labelPercent.Update();
                this.labelPercent.Refresh();
                this.progressBarVal.Refresh();
                XmlValidator.IsProgressUpdating = false;
            }
        }

        /// <summary>
        /// Runs on a thread pool thread. A cancel requested before the work starts is honoured here
        /// by setting e.Cancel. Otherwise the worker and the event args are passed to
        /// XmlValidator.Validate together with the parameters.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            var paramDic = e.Argument as Dictionary<string, int>;
            XmlValidator.Validate(paramDic["instCode"], paramDic["year"], paramDic["month"], paramDic["reportingHalf"], this.backgroundWorker1, e);
            // Handing back the parameter dictionary gives RunWorkerCompleted the institution code,
            // year and month that were actually validated.
            e.Result = paramDic;
        }

        /// <summary>
        /// Shows a fresh open dialog and, on OK, stores the path in xmlFilePath and in the
        /// read-only path box. Cancelling the dialog keeps the previous selection. Failures are
        /// wrapped in NewException for btn_browseXmlFile_Click to display.
        /// </summary>
        private void OpenFileDialogForm()
        {
            try
            {
                this.openFileDialog = new OpenFileDialog()
                {
                    InitialDirectory = Directory.GetCurrentDirectory(),
                    Title = "Browse XML File",
                    CheckFileExists = true,
                    CheckPathExists = true,
                    DefaultExt = "xml",
                    Filter = "xml files (*.xml)|*.xml",
                    FilterIndex = 2,
                    RestoreDirectory = true,
                    ReadOnlyChecked = true,
                    ShowReadOnly = true
                };
                if (this.openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    this.xmlFilePath = this.openFileDialog.FileName;
                    this.textBox_xmlFilePath.Text = this.xmlFilePath;
                }
            }
            catch (Exception ex)
            {
                throw new NewException($"Selecting xml file failed: {ex.Message}", ex.InnerException);
            }
        }

        /// <summary>
        /// Saves exactly what is in the summary text box; an empty box is taken to mean nothing has
        /// been validated yet. The default name comes from the XML file name, so data.xml becomes
        /// validation_result_data.xml.txt. Any failure in the dialog or the write shows one generic
        /// error message.
        /// </summary>
        private void SaveFileDialogForm()
        {
            string validation_result = this.textBox_result.Text;
            if (validation_result is null || validation_result == string.Empty)
            {
                MessageBox.Show("Please validate xml file first", "Warning",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                try
                {
                    string saveFileName = "validation_result_" + Path.GetFileName(this.xmlFilePath) + @".txt";
                    this.saveFileDialog = new SaveFileDialog()
                    {
                        InitialDirectory = Directory.GetCurrentDirectory(),
                        Title = "Save text Files",
                        CheckPathExists = true,
                        DefaultExt = "txt",
                        Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*",
                        FilterIndex = 2,
                        RestoreDirectory = true,
                        FileName = saveFileName
                    };
                    if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        File.WriteAllText(this.saveFileDialog.FileName, validation_result);
                        MessageBox.Show($"File Saved as {this.saveFileDialog.FileName}", "File Saved",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch
                {
                    MessageBox.Show("Error: could not save the validation result to file", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes the bound grid as UTF-8 CSV with a header row. The numeric and type columns are
        /// written bare. Message and line text are wrapped in quotes with inner quotes doubled, so
        /// commas and quotes stay inside one field: He said "x", ok becomes "He said ""x"", ok".
        /// </summary>
        private void ExportCsvFileDialogForm()
        {
            if (this.dataGridViewErrors.DataSource is null || this.dataGridViewErrors.RowCount <= 0)
            {
                MessageBox.Show("No errors to export as csv", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                string saveFileName = "validation_result_" + Path.GetFileName(this.xmlFilePath) + @".csv";
                try
                {
                    this.saveFileDialog = new SaveFileDialog()
                    {
                        InitialDirectory = Directory.GetCurrentDirectory(),
                        Title = "Save text Files",
                        CheckPathExists = true,
                        DefaultExt = "csv",
                        Filter = "CSV files (*.csv)|*.csv",
                        FilterIndex = 2,
                        RestoreDirectory = true,
                        FileName = saveFileName
                    };
                    if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var csv = new StringWriter();
                        csv.WriteLine("Row ID,Line No,Error Type,Error Message,Error Line");
                        foreach (DataGridViewRow row in this.dataGridViewErrors.Rows)
                        {
                            // The ?. operator turns a null cell value into an empty quoted field
                            // instead of throwing.
                            csv.WriteLine($"{row.Cells["Row_ID"].Value}" +
                                          "," +
                                          $"{row.Cells["Line_No"].Value}" +
                                          "," +
                                          $"{row.Cells["Error_Type"].Value}" +
                                          "," +
                                          $"\"{row.Cells["Error_Message"].Value?.ToString().Replace("\"", "\"\"")}\"" +
                                          "," +
                                          $"\"{row.Cells["Error_Line"].Value?.ToString().Replace("\"", "\"\"")}\"");
                        }

                        File.WriteAllText(this.saveFileDialog.FileName, csv.ToString(), Encoding.UTF8);
                        MessageBox.Show($"File Saved as {this.saveFileDialog.FileName}", "File Saved",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch
                {
                    MessageBox.Show("Error: could not save the validation result to file", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Shows any exception from OpenFileDialogForm, including its wrapped NewException, in a
        /// message box.
        /// </summary>
        private void btn_browseXmlFile_Click(object sender, EventArgs e)
        {
            try
            {
                this.OpenFileDialogForm();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Forwards XmlValidator's current percentage through ReportProgress. The worker's
        /// synchronization context delivers it to BackgroundWorker1_ProgressChanged, on the UI
        /// thread for a worker created there.
        /// </summary>
        private void ValidationCounterIncreased(object sender, EventArgs e)
        {
            this.backgroundWorker1.ReportProgress(XmlValidator.GetValidationCounterValue());
        }

        private delegate void SafeCallDelegateSetProgressBarVal(int val);

        /// <summary>
        /// When called off the UI thread, it re-invokes itself through the control so the property
        /// writes happen on the thread that owns the controls. On the UI thread it writes the bar
        /// value and percent text directly. The value must lie within the bar's range, 0..100 by
        /// default, or the setter throws.
        /// </summary>
        private void UpdateProgressBarSafe(int val)
        {
            if (this.progressBarVal.InvokeRequired)
            {
                var d = new SafeCallDelegateSetProgressBarVal(this.UpdateProgressBarSafe);
                this.progressBarVal.Invoke(d, new object[] { val });
                this.labelPercent.Invoke(d, new object[] { val });
            }
            else
            {
                this.progressBarVal.Value = val;
                this.labelPercent.Text = $"{val}%";
            }
        }

        private void ValidationCounterReachedLimit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The button text doubles as state. "Validate" starts a run and changes the text to
        /// "Cancel". "Cancel" requests cancellation and disables the button until
        /// RunWorkerCompleted re-enables it and restores "Validate". So RunWorkerAsync is not
        /// reached while the worker is busy.
        /// </summary>
        private void btn_validate_Click(object sender, EventArgs e)
        {
            if (this.btn_validate.Text == "Cancel")
            {
                if (this.backgroundWorker1.IsBusy)
                {
                    this.backgroundWorker1.CancelAsync();
                    this.btn_validate.Enabled = false;
                }
            }
            else if (this.btn_validate.Text == "Validate")
            {
                Cursor = Cursors.WaitCursor;

                // Earlier output is cleared before the inputs are checked, so a rejected attempt
                // also leaves an empty summary and grid.
                this.textBox_result.ResetText();
                this.dataGridViewErrors.DataSource = null;
                this.labelMd5.ResetText();
                this.progressBarVal.Value = 0;
                this.labelPercent.ResetText();

                int instCodeVal = 0, yearVal = 0, monthVal = 0;

                // Input problems are gathered into one message, so the user sees every missing or
                // invalid field at once.
                string validateErrors = "";
                if (this.xmlFilePath is null)
                {
                    validateErrors += $"Please select an xml file to validate{Environment.NewLine}";
                }

                if (this.maskedTextBoxInstCode.Text == string.Empty ||
                    this.comboBoxYear.Text == string.Empty ||
                    this.comboBoxMonth.Text == string.Empty)
                {
                    if (this.maskedTextBoxInstCode.Text == string.Empty)
                    {
                        validateErrors += $"Enter Institution Code{Environment.NewLine}";
                    }
                    if (this.comboBoxYear.Text == string.Empty)
                    {
                        validateErrors += $"Select Year{Environment.NewLine}";
                    }
                    if (this.comboBoxMonth.Text == string.Empty)
                    {
                        validateErrors += $"Select Month{Environment.NewLine}";
                    }
                }

                // institution code
                if (this.maskedTextBoxInstCode.Text is not null && this.maskedTextBoxInstCode.Text != string.Empty)
                {
                    try
                    {
                        instCodeVal = Convert.ToInt32(this.maskedTextBoxInstCode.Text);
                        // Accepted institution codes are 10 through 9999 inclusive. The four-digit
                        // mask already limits input to digits, so this catches short values such
                        // as 7.
                        if (instCodeVal < 10 || instCodeVal > 9999)
                        {
                            validateErrors += $"Invalid Institution Code: {this.maskedTextBoxInstCode.Text}{Environment.NewLine}";
                        }
                    }
                    catch
                    {
                        validateErrors += $"Invalid Institution Code: {this.maskedTextBoxInstCode.Text}{Environment.NewLine}";
                    }
                }

                // year
                if (this.comboBoxYear.Text is not null && this.comboBoxYear.Text != string.Empty)
                {
                    try
                    {
                        yearVal = Convert.ToInt32(this.comboBoxYear.Text);
                    }
                    catch
                    {
                        validateErrors += $"Invalid Reporting Year: {this.comboBoxYear.Text}{Environment.NewLine}";
                    }
                }

                // month
                if (this.comboBoxMonth.Text is not null && this.comboBoxMonth.Text != string.Empty)
                {
                    try
                    {
                        monthVal = Convert.ToInt32(this.comboBoxMonth.Text);
                    }
                    catch
                    {
                        validateErrors += $"Invalid Reporting Month: {this.comboBoxMonth.Text}{Environment.NewLine}";
                    }
                }

                // end of parameter validations
                if (validateErrors == string.Empty)
                {
                    this.textBox_result.Clear();
                    this.dataGridViewErrors.DataSource = null;
                    this.dataGridViewErrors.Rows.Clear();
                    try
                    {
                        // The path is handed to XmlValidator before the worker starts; Validate
                        // itself receives only the numeric parameters.
                        XmlValidator.SetXmlPath(this.xmlFilePath);
                        IDictionary<string, int> paramDic = new Dictionary<string, int>();
                        paramDic.Add("instCode", instCodeVal);
                        paramDic.Add("year", yearVal);
                        paramDic.Add("month", monthVal);
                        paramDic.Add("reportingHalf", this.reportingHalf);

                        if (this.backgroundWorker1.CancellationPending)
                        {
                            MessageBox.Show("Validation is being cancelled", "Cancelled",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            this.backgroundWorker1.RunWorkerAsync(paramDic);
                            this.btn_validate.Text = "Cancel";
                        }

                        
                    }
                    catch (Exception ex)
                    {
                        this.Cursor = Cursors.Default;
                        MessageBox.Show(ex.Message, "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // For a failure before the worker starts, the stack trace replaces the
                        // summary text.
                        this.textBox_result.Text = ex.StackTrace;
                    }
                    
                }
                else
                {
                    this.Cursor = Cursors.Default;
                    MessageBox.Show(validateErrors, "Warning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Fires for both the button being unchecked and the one being checked. Each call works out
        /// the type from the current Checked states, so both calls give the same result. The stock
        /// broker box only matters with CTR, where it chooses CTR_SB.
        /// </summary>
        private void radioButtons_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButton_CTR.Checked)
            {
                if (this.checkBoxStockBroker.Checked)
                {
                    XmlValidator.SetXmlFileType(XmlValidator.FileTypes.CTR_SB);
                    this.fileType = "CTR_SB";
                }
                else
                {
                    XmlValidator.SetXmlFileType(XmlValidator.FileTypes.CTR);
                    this.fileType = "CTR";
                }
            }
            else if (this.radioButton_EFTIN.Checked)
            {
                XmlValidator.SetXmlFileType(XmlValidator.FileTypes.EFTIN);
                this.fileType = "EFT IN";
            }
            else if (this.radioButton_EFTOUT.Checked)
            {
                XmlValidator.SetXmlFileType(XmlValidator.FileTypes.EFTOUT);
                this.fileType = "EFT OUT";
            }
        }

        /// <summary>
        /// Maps the three period buttons to reportingHalf 1, 2 or 3.
        /// </summary>
        private void radioButtonsHalf_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButton1stHalf.Checked)
            {
                this.reportingHalf = 1;
            }
            else if (this.radioButton2ndHalf.Checked)
            {
                this.reportingHalf = 2;
            }
            else if (this.radioButtonMonthly.Checked)
            {
                this.reportingHalf = 3;
            }
        }

        private void btn_SaveFile_Click(object sender, EventArgs e)
        {
            this.SaveFileDialogForm();
        }

        private void maskedTextBoxInstCode_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Codes strictly between 10 and 100, or strictly between 7000 and 7999, allow only
        /// half-month periods. For example, 50 or 7500 disable Monthly and force 1st Half, whose
        /// CheckedChanged sets reportingHalf to 1, while 10, 7000 or 9999 re-enable Monthly.
        /// Leaving the field empty makes Convert.ToInt32 throw, which shows the warning.
        /// </summary>
        private void maskedTextBoxInstCode_Leave(object sender, EventArgs e)
        {
            try
            {
                int instCode = Convert.ToInt32(this.maskedTextBoxInstCode.Text);
                if ((instCode > 10 && instCode < 100) || (instCode > 7000 && instCode < 7999))
                {
                    // allow only 1st and 2nd half monthly
                    this.radioButtonMonthly.Enabled = false;
                    this.radioButton1stHalf.Checked = true;
                }
                else
                {
                    this.radioButtonMonthly.Enabled = true;
                }
            }
            catch
            {
                MessageBox.Show($"Invalid Institution Code: {this.maskedTextBoxInstCode.Text}", "Warning",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The button is enabled only after a validation with no errors, so at that point the label
        /// holds the generated hash.
        /// </summary>
        private void btnCopyMD5_Click(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(this.labelMd5.Text);
            MessageBox.Show($"MD5 Hash Code: {this.labelMd5.Text} copied", "MD5 Hash Code",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnExportCsv_Click(object sender, EventArgs e)
        {
            this.ExportCsvFileDialogForm();
        }

        /// <summary>
        /// Selects every cell and puts them, with header text, on the clipboard.
        /// GetClipboardContent returns null when nothing is selected, and then the clipboard is
        /// left as it was.
        /// </summary>
        private void copyAlltoClipboard()
        {
            try
            {
                this.dataGridViewErrors.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
                this.dataGridViewErrors.MultiSelect = true;
                this.dataGridViewErrors.SelectAll();
                var dataObj = this.dataGridViewErrors.GetClipboardContent();
                if (dataObj != null)
                {
                    Clipboard.SetDataObject(dataObj);
                }

            }
            catch (Exception er)
            {
                throw new NewException($"Copying data grid view to clipboard failed: {er.Message}", er.InnerException);
            }

        }

        /// <summary>
        /// ReleaseComObject decrements the runtime callable wrapper's reference count and throws
        /// for objects that are not COM wrappers; that case is reported in a message box. A full
        /// garbage collection is forced afterwards in every case.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                MessageBox.Show($"Error: Exception Occurred while releasing object: {ex.Message}", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Returns the form to its start state. CTR is checked before the stock broker box is
        /// cleared, so the checkbox handler sees CTR and sets XmlValidator back to plain CTR.
        /// Checking 1st Half resets reportingHalf through its handler. Copy MD5 is disabled until
        /// the next validation without errors.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            this.maskedTextBoxInstCode.ResetText();
            this.radioButton_CTR.Checked = true;
            this.checkBoxStockBroker.Checked = false;
            this.textBox_xmlFilePath.ResetText();
            this.xmlFilePath = null;
            this.openFileDialog.Reset();
            this.saveFileDialog.Reset();
            this.comboBoxYear.ResetText();
            this.comboBoxMonth.ResetText();
            this.radioButton1stHalf.Checked = true;
            this.progressBarVal.Value = 0;
            this.labelPercent.ResetText();
            this.textBox_result.ResetText();
            this.dataGridViewErrors.DataSource = null;
            this.labelMd5.ResetText();
            this.btnCopyMD5.Enabled = false;
            this.maskedTextBoxInstCode.Focus();
        }

        /// <summary>
        /// Cleans line by line: the selected file is read as UTF-8 lines, passed through
        /// XmlValidator.ReplaceSplChars and written to the chosen file. The default name turns
        /// data.xml into data_Cleaned.xml. The source path comes from the path text box, and the
        /// selected file itself is not rewritten.
        /// </summary>
        private void btn_clean_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBox_xmlFilePath.Text))
            {
                MessageBox.Show("Select xml file","Select File",MessageBoxButtons.OK,MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    string saveFileName = Path.GetFileNameWithoutExtension(this.xmlFilePath) + "_" + "Cleaned" + @".xml";
                    this.saveFileDialog = new SaveFileDialog()
                    {
                        InitialDirectory = Directory.GetCurrentDirectory(),
                        Title = "Save xml Files",
                        CheckPathExists = true,
                        DefaultExt = "xml",
                        Filter = "xml files (*.xml)|*.xml",
                        FilterIndex = 2,
                        RestoreDirectory = true,
                        FileName = saveFileName
                    };
                    if (this.saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        var encoding = Encoding.UTF8;

                        //Read whole text file
                        string[] content = File.ReadAllLines(this.textBox_xmlFilePath.Text, encoding);

                        // clean file
                        content = XmlValidator.ReplaceSplChars(content);

                        // save cleaned file
                        File.WriteAllLines(saveFileDialog.FileName, content, encoding);
                        Cursor.Current = Cursors.Default;

                        MessageBox.Show($"File Saved as {this.saveFileDialog.FileName}", "File Saved",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The split count comes from textBoxSplit, which mirrors the track bar. No. of Files
        /// passes it to SplitXmlFileNoFiles and No. of Records to SplitXmlFile. Results are listed
        /// only when at least one output path comes back.
        /// </summary>
        private void btn_splitXml_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.textBox_xmlFilePath.Text))
            {
                MessageBox.Show("Select xml file", "Select File", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                try
                {
                    List<string> splitFilePaths = new List<string>();
                    this.Cursor = Cursors.WaitCursor;
                    // If neither split option is checked, the list stays empty and nothing is
                    // reported.
                    if (this.radioButtonNoFiles.Checked)
                    {
                        splitFilePaths = XmlValidator.SplitXmlFileNoFiles(this.textBox_xmlFilePath.Text, Convert.ToInt32(this.textBoxSplit.Text));
                    }
                    else if (this.radioButtonNoRecords.Checked)
                    {
                        splitFilePaths = XmlValidator.SplitXmlFile(this.textBox_xmlFilePath.Text, Convert.ToInt32(this.textBoxSplit.Text));
                    }
                    
                    this.Cursor = Cursors.Default;

                    if (splitFilePaths.Count() > 0)
                    {
                        this.textBox_result.ResetText();
                        
                        this.textBox_result.AppendText($"XML file splitting completed{Environment.NewLine}");
                        this.textBox_result.AppendText($"Original file: {this.textBox_xmlFilePath.Text}{Environment.NewLine}{Environment.NewLine}");
                        
                        this.textBox_result.AppendText($"{splitFilePaths.Count()} New XML files created{Environment.NewLine}");
                        for (int i = 0; i < splitFilePaths.Count(); i++)
                        {
                            this.textBox_result.AppendText($"{i + 1}.) {splitFilePaths.ElementAt(i)}{Environment.NewLine}");
                        }

                        MessageBox.Show("XML File Split Completed", "File Split",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    
                }
                catch (Exception ex)
                {
                    this.Cursor = Cursors.Default;
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Keeps the read-only box equal to the track bar position, because the split reads its
        /// count from the box.
        /// </summary>
        private void trackBarSplit_Scroll(object sender, EventArgs e)
        {
            this.textBoxSplit.Text = this.trackBarSplit.Value.ToString();
        }

        /// <summary>
        /// Syncs the split box with the track bar once the form has loaded.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            this.textBoxSplit.Text = this.trackBarSplit.Value.ToString();
        }

        /// <summary>
        /// Repeats the file type decision, so ticking or clearing the box while CTR is selected
        /// switches XmlValidator between CTR and CTR_SB at once. With an EFT type selected, the box
        /// has no effect.
        /// </summary>
        private void checkBoxStockBroker_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButton_CTR.Checked)
            {
                if (this.checkBoxStockBroker.Checked)
                {
                    XmlValidator.SetXmlFileType(XmlValidator.FileTypes.CTR_SB);
                    this.fileType = "CTR_SB";
                }
                else
                {
                    XmlValidator.SetXmlFileType(XmlValidator.FileTypes.CTR);
                    this.fileType = "CTR";
                }
            }
            else if (this.radioButton_EFTIN.Checked)
            {
                XmlValidator.SetXmlFileType(XmlValidator.FileTypes.EFTIN);
                this.fileType = "EFT IN";
            }
            else if (this.radioButton_EFTOUT.Checked)
            {
                XmlValidator.SetXmlFileType(XmlValidator.FileTypes.EFTOUT);
                this.fileType = "EFT OUT";
            }
        }

        /// <summary>
        /// Sets up the track bar for splitting into a number of files: range 2 to 10, step 1,
        /// starting at 2. Maximum and Minimum are set before Value because setting Value outside
        /// the current range throws. The min and max labels are then refreshed from the new range.
        /// </summary>
        private void radioButtonNoFiles_CheckedChanged(object sender, EventArgs e)
        {
            this.trackBarSplit.Maximum = 10;
            this.trackBarSplit.Minimum = 2;
            this.trackBarSplit.TickFrequency = 1;
            this.trackBarSplit.Value = 2;
            this.trackBarSplit.SmallChange = 1;
            this.trackBarSplit.LargeChange = 1;
            this.textBoxSplit.Text = this.trackBarSplit.Value.ToString();

            this.labelSplitMin.Text = this.trackBarSplit.Minimum.ToString();
            this.labelSplitMax.Text = this.trackBarSplit.Maximum.ToString();
        }

        /// <summary>
        /// Sets up splitting by records per file: range 100 to 2500 in steps of 100, starting at
        /// 2000. Setting the range first is what makes Value = 2000 legal when the previous range
        /// was 2 to 10.
        /// </summary>
        private void radioButtonNoRecords_CheckedChanged(object sender, EventArgs e)
        {
            this.trackBarSplit.Maximum = 2500;
            this.trackBarSplit.Minimum = 100;
            this.trackBarSplit.TickFrequency = 100;
            this.trackBarSplit.Value = 2000;
            this.trackBarSplit.SmallChange = 100;
            this.trackBarSplit.LargeChange = 100;
            this.textBoxSplit.Text = this.trackBarSplit.Value.ToString();

            this.labelSplitMin.Text = this.trackBarSplit.Minimum.ToString();
            this.labelSplitMax.Text = this.trackBarSplit.Maximum.ToString();
        }

        /// <summary>
        /// The confirmation names the type read back from XmlValidator, not the form's fileType
        /// field. The label stays CTR if the type matches none of the cases.
        /// </summary>
        private void buttonCombineXml_Click(object sender, EventArgs e)
        {
            string fileType = "CTR";
            switch (XmlValidator.GetXmlFileType())
            {
                case XmlValidator.FileTypes.CTR:
                    fileType = "CTR";
                    break;
                case XmlValidator.FileTypes.EFTIN:
                    fileType = "EFT IN";
                    break;
                case XmlValidator.FileTypes.EFTOUT:
                    fileType = "EFT OUT";
                    break;
                case XmlValidator.FileTypes.CTR_SB:
                    fileType = "CTR (Stock Brokers)";
                    break;
            }
            if (MessageBox.Show($"Are you sure you want to combine files as {fileType}", "Confirm Combining File Type", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    this.openFileDialogCombine = new OpenFileDialog()
                    {
                        InitialDirectory = Directory.GetCurrentDirectory(),
                        Multiselect = true,

                        Title = "Select Multiple XML Files to Combine",
                        CheckFileExists = true,
                        CheckPathExists = true,
                        DefaultExt = "xml",
                        Filter = "xml files (*.xml)|*.xml",
                        FilterIndex = 2,
                        RestoreDirectory = true,
                        ReadOnlyChecked = true,
                        ShowReadOnly = true
                    };

                    if (this.openFileDialogCombine.ShowDialog() == DialogResult.OK)
                    {
                        string[] selectedFiles = this.openFileDialogCombine.FileNames;
                        // At least two files must be chosen; a single selection combines nothing
                        // and shows an error.
                        if (selectedFiles.Count() > 1)
                        {
                            string combinedFileName = XmlValidator.CombineXmlFiles(selectedFiles);

                            MessageBox.Show($"{selectedFiles.Count()} Xml Files Combined Successfully! {Environment.NewLine}File Path: {combinedFileName}", "Xml Files Combined",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            MessageBox.Show("Select more than 1 file", "Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                }
                catch (SecurityException err)
                {
                    // Security failures while reaching the files get their own message; any other
                    // exception shows its own message.
                    MessageBox.Show($"Security error. Please contact your administrator for details. {err.Message}", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception er)
                {
                    MessageBox.Show(er.Message, "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }

        }



        /// <summary>
        /// While validation runs, the form shows the wait cursor. Over this button, which then
        /// reads Cancel, the default cursor shows so it looks clickable, and MouseLeave restores
        /// the wait cursor.
        /// </summary>
        private void btn_validate_MouseEnter(object sender, EventArgs e)
        {
            if (this.btn_validate.Text == "Cancel")
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btn_validate_MouseLeave(object sender, EventArgs e)
        {
            if (this.btn_validate.Text == "Cancel")
            {
                this.Cursor = Cursors.WaitCursor;
            }
        }
    }
}
