using System;
using System.Windows.Forms;

namespace SelvoZa
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.radioButton_CTR = new System.Windows.Forms.RadioButton();
            this.radioButton_EFTIN = new System.Windows.Forms.RadioButton();
            this.radioButton_EFTOUT = new System.Windows.Forms.RadioButton();
            this.label_FileType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox_FileType = new System.Windows.Forms.GroupBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.label4 = new System.Windows.Forms.Label();
            this.btn_validate = new System.Windows.Forms.Button();
            this.label_XMLfile = new System.Windows.Forms.Label();
            this.textBox_xmlFilePath = new System.Windows.Forms.TextBox();
            this.btn_browseXmlFile = new System.Windows.Forms.Button();
            this.textBox_result = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btn_SaveFile = new System.Windows.Forms.Button();
            this.comboBoxYear = new System.Windows.Forms.ComboBox();
            this.labelYear = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxMonth = new System.Windows.Forms.ComboBox();
            this.radioButton1stHalf = new System.Windows.Forms.RadioButton();
            this.radioButton2ndHalf = new System.Windows.Forms.RadioButton();
            this.radioButtonMonthly = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.maskedTextBoxInstCode = new System.Windows.Forms.MaskedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelMd5 = new System.Windows.Forms.Label();
            this.btnCopyMD5 = new System.Windows.Forms.Button();
            this.btnExportCsv = new System.Windows.Forms.Button();
            this.dataGridViewErrors = new System.Windows.Forms.DataGridView();
            this.label6 = new System.Windows.Forms.Label();
            this.progressBarVal = new System.Windows.Forms.ProgressBar();
            this.labelProgress = new System.Windows.Forms.Label();
            this.labelPercent = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.btn_clean = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.checkBoxStockBroker = new System.Windows.Forms.CheckBox();
            this.openFileDialogCombine = new System.Windows.Forms.OpenFileDialog();
            this.labelSplitMin = new System.Windows.Forms.Label();
            this.trackBarSplit = new System.Windows.Forms.TrackBar();
            this.labelSplitMax = new System.Windows.Forms.Label();
            this.radioButtonNoRecords = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButtonNoFiles = new System.Windows.Forms.RadioButton();
            this.textBoxSplit = new System.Windows.Forms.TextBox();
            this.buttonCombineXml = new System.Windows.Forms.Button();
            this.btn_splitXml = new System.Windows.Forms.Button();
            this.groupBox_FileType.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewErrors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSplit)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButton_CTR
            // 
            this.radioButton_CTR.AutoSize = true;
            this.radioButton_CTR.Checked = true;
            this.radioButton_CTR.Location = new System.Drawing.Point(5, 12);
            this.radioButton_CTR.Name = "radioButton_CTR";
            this.radioButton_CTR.Size = new System.Drawing.Size(47, 17);
            this.radioButton_CTR.TabIndex = 3;
            this.radioButton_CTR.TabStop = true;
            this.radioButton_CTR.Text = "CTR";
            this.radioButton_CTR.UseVisualStyleBackColor = true;
            this.radioButton_CTR.CheckedChanged += new System.EventHandler(this.radioButtons_CheckedChanged);
            // 
            // radioButton_EFTIN
            // 
            this.radioButton_EFTIN.AutoSize = true;
            this.radioButton_EFTIN.Location = new System.Drawing.Point(127, 12);
            this.radioButton_EFTIN.Name = "radioButton_EFTIN";
            this.radioButton_EFTIN.Size = new System.Drawing.Size(59, 17);
            this.radioButton_EFTIN.TabIndex = 4;
            this.radioButton_EFTIN.Text = "EFT IN";
            this.radioButton_EFTIN.UseVisualStyleBackColor = true;
            this.radioButton_EFTIN.CheckedChanged += new System.EventHandler(this.radioButtons_CheckedChanged);
            // 
            // radioButton_EFTOUT
            // 
            this.radioButton_EFTOUT.AutoSize = true;
            this.radioButton_EFTOUT.Location = new System.Drawing.Point(241, 12);
            this.radioButton_EFTOUT.Name = "radioButton_EFTOUT";
            this.radioButton_EFTOUT.Size = new System.Drawing.Size(71, 17);
            this.radioButton_EFTOUT.TabIndex = 5;
            this.radioButton_EFTOUT.Text = "EFT OUT";
            this.radioButton_EFTOUT.UseVisualStyleBackColor = true;
            this.radioButton_EFTOUT.CheckedChanged += new System.EventHandler(this.radioButtons_CheckedChanged);
            // 
            // label_FileType
            // 
            this.label_FileType.AutoSize = true;
            this.label_FileType.Location = new System.Drawing.Point(19, 55);
            this.label_FileType.Name = "label_FileType";
            this.label_FileType.Size = new System.Drawing.Size(50, 13);
            this.label_FileType.TabIndex = 14;
            this.label_FileType.Text = "File Type";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Institution Code";
            // 
            // groupBox_FileType
            // 
            this.groupBox_FileType.Controls.Add(this.radioButton_CTR);
            this.groupBox_FileType.Controls.Add(this.radioButton_EFTIN);
            this.groupBox_FileType.Controls.Add(this.radioButton_EFTOUT);
            this.groupBox_FileType.Location = new System.Drawing.Point(114, 44);
            this.groupBox_FileType.Name = "groupBox_FileType";
            this.groupBox_FileType.Size = new System.Drawing.Size(319, 35);
            this.groupBox_FileType.TabIndex = 2;
            this.groupBox_FileType.TabStop = false;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 121);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Date Range";
            // 
            // btn_validate
            // 
            this.btn_validate.Location = new System.Drawing.Point(684, 151);
            this.btn_validate.Name = "btn_validate";
            this.btn_validate.Size = new System.Drawing.Size(75, 25);
            this.btn_validate.TabIndex = 14;
            this.btn_validate.Text = "Validate";
            this.btn_validate.UseVisualStyleBackColor = true;
            this.btn_validate.Click += new System.EventHandler(this.btn_validate_Click);
            this.btn_validate.MouseEnter += new System.EventHandler(this.btn_validate_MouseEnter);
            this.btn_validate.MouseLeave += new System.EventHandler(this.btn_validate_MouseLeave);
            // 
            // label_XMLfile
            // 
            this.label_XMLfile.AutoSize = true;
            this.label_XMLfile.Location = new System.Drawing.Point(19, 86);
            this.label_XMLfile.Name = "label_XMLfile";
            this.label_XMLfile.Size = new System.Drawing.Size(48, 13);
            this.label_XMLfile.TabIndex = 16;
            this.label_XMLfile.Text = "XML File";
            // 
            // textBox_xmlFilePath
            // 
            this.textBox_xmlFilePath.BackColor = System.Drawing.SystemColors.Control;
            this.textBox_xmlFilePath.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBox_xmlFilePath.Location = new System.Drawing.Point(114, 84);
            this.textBox_xmlFilePath.Name = "textBox_xmlFilePath";
            this.textBox_xmlFilePath.ReadOnly = true;
            this.textBox_xmlFilePath.Size = new System.Drawing.Size(535, 20);
            this.textBox_xmlFilePath.TabIndex = 17;
            this.textBox_xmlFilePath.TabStop = false;
            // 
            // btn_browseXmlFile
            // 
            this.btn_browseXmlFile.Location = new System.Drawing.Point(684, 84);
            this.btn_browseXmlFile.Name = "btn_browseXmlFile";
            this.btn_browseXmlFile.Size = new System.Drawing.Size(75, 23);
            this.btn_browseXmlFile.TabIndex = 6;
            this.btn_browseXmlFile.Text = "Browse";
            this.btn_browseXmlFile.UseVisualStyleBackColor = true;
            this.btn_browseXmlFile.Click += new System.EventHandler(this.btn_browseXmlFile_Click);
            // 
            // textBox_result
            // 
            this.textBox_result.Location = new System.Drawing.Point(22, 213);
            this.textBox_result.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_result.Multiline = true;
            this.textBox_result.Name = "textBox_result";
            this.textBox_result.ReadOnly = true;
            this.textBox_result.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_result.Size = new System.Drawing.Size(737, 174);
            this.textBox_result.TabIndex = 54;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 190);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 13);
            this.label1.TabIndex = 50;
            this.label1.Text = "Validation Summary";
            // 
            // btn_SaveFile
            // 
            this.btn_SaveFile.Location = new System.Drawing.Point(683, 394);
            this.btn_SaveFile.Name = "btn_SaveFile";
            this.btn_SaveFile.Size = new System.Drawing.Size(75, 23);
            this.btn_SaveFile.TabIndex = 15;
            this.btn_SaveFile.Text = "Save File";
            this.btn_SaveFile.UseVisualStyleBackColor = true;
            this.btn_SaveFile.Click += new System.EventHandler(this.btn_SaveFile_Click);
            // 
            // comboBoxYear
            // 
            this.comboBoxYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxYear.FormattingEnabled = true;
            this.comboBoxYear.Location = new System.Drawing.Point(155, 116);
            this.comboBoxYear.Margin = new System.Windows.Forms.Padding(2);
            this.comboBoxYear.Name = "comboBoxYear";
            this.comboBoxYear.Size = new System.Drawing.Size(70, 21);
            this.comboBoxYear.TabIndex = 7;
            // 
            // labelYear
            // 
            this.labelYear.AutoSize = true;
            this.labelYear.Location = new System.Drawing.Point(114, 121);
            this.labelYear.Name = "labelYear";
            this.labelYear.Size = new System.Drawing.Size(29, 13);
            this.labelYear.TabIndex = 19;
            this.labelYear.Text = "Year";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(261, 121);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(37, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Month";
            // 
            // comboBoxMonth
            // 
            this.comboBoxMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMonth.FormattingEnabled = true;
            this.comboBoxMonth.Items.AddRange(new object[] {
            "01",
            "02",
            "03",
            "04",
            "05",
            "06",
            "07",
            "08",
            "09",
            "10",
            "11",
            "12"});
            this.comboBoxMonth.Location = new System.Drawing.Point(300, 116);
            this.comboBoxMonth.Margin = new System.Windows.Forms.Padding(2);
            this.comboBoxMonth.Name = "comboBoxMonth";
            this.comboBoxMonth.Size = new System.Drawing.Size(50, 21);
            this.comboBoxMonth.TabIndex = 8;
            // 
            // radioButton1stHalf
            // 
            this.radioButton1stHalf.AutoSize = true;
            this.radioButton1stHalf.Checked = true;
            this.radioButton1stHalf.Location = new System.Drawing.Point(4, 11);
            this.radioButton1stHalf.Margin = new System.Windows.Forms.Padding(2);
            this.radioButton1stHalf.Name = "radioButton1stHalf";
            this.radioButton1stHalf.Size = new System.Drawing.Size(61, 17);
            this.radioButton1stHalf.TabIndex = 10;
            this.radioButton1stHalf.TabStop = true;
            this.radioButton1stHalf.Text = "1st Half";
            this.radioButton1stHalf.UseVisualStyleBackColor = true;
            this.radioButton1stHalf.CheckedChanged += new System.EventHandler(this.radioButtonsHalf_CheckedChanged);
            // 
            // radioButton2ndHalf
            // 
            this.radioButton2ndHalf.AutoSize = true;
            this.radioButton2ndHalf.Location = new System.Drawing.Point(67, 11);
            this.radioButton2ndHalf.Margin = new System.Windows.Forms.Padding(2);
            this.radioButton2ndHalf.Name = "radioButton2ndHalf";
            this.radioButton2ndHalf.Size = new System.Drawing.Size(65, 17);
            this.radioButton2ndHalf.TabIndex = 11;
            this.radioButton2ndHalf.Text = "2nd Half";
            this.radioButton2ndHalf.UseVisualStyleBackColor = true;
            this.radioButton2ndHalf.CheckedChanged += new System.EventHandler(this.radioButtonsHalf_CheckedChanged);
            // 
            // radioButtonMonthly
            // 
            this.radioButtonMonthly.AutoSize = true;
            this.radioButtonMonthly.Location = new System.Drawing.Point(134, 11);
            this.radioButtonMonthly.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonMonthly.Name = "radioButtonMonthly";
            this.radioButtonMonthly.Size = new System.Drawing.Size(62, 17);
            this.radioButtonMonthly.TabIndex = 12;
            this.radioButtonMonthly.Text = "Monthly";
            this.radioButtonMonthly.UseVisualStyleBackColor = true;
            this.radioButtonMonthly.CheckedChanged += new System.EventHandler(this.radioButtonsHalf_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton1stHalf);
            this.groupBox1.Controls.Add(this.radioButtonMonthly);
            this.groupBox1.Controls.Add(this.radioButton2ndHalf);
            this.groupBox1.Location = new System.Drawing.Point(396, 110);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(207, 32);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // maskedTextBoxInstCode
            // 
            this.maskedTextBoxInstCode.BeepOnError = true;
            this.maskedTextBoxInstCode.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this.maskedTextBoxInstCode.Location = new System.Drawing.Point(114, 20);
            this.maskedTextBoxInstCode.Margin = new System.Windows.Forms.Padding(2);
            this.maskedTextBoxInstCode.Mask = "9999";
            this.maskedTextBoxInstCode.Name = "maskedTextBoxInstCode";
            this.maskedTextBoxInstCode.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.maskedTextBoxInstCode.Size = new System.Drawing.Size(68, 20);
            this.maskedTextBoxInstCode.TabIndex = 0;
            this.maskedTextBoxInstCode.ValidatingType = typeof(int);
            this.maskedTextBoxInstCode.Leave += new System.EventHandler(this.maskedTextBoxInstCode_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 740);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "MD5 Code";
            // 
            // labelMd5
            // 
            this.labelMd5.AutoSize = true;
            this.labelMd5.Location = new System.Drawing.Point(111, 740);
            this.labelMd5.Name = "labelMd5";
            this.labelMd5.Size = new System.Drawing.Size(139, 13);
            this.labelMd5.TabIndex = 25;
            this.labelMd5.Text = "______________________";
            // 
            // btnCopyMD5
            // 
            this.btnCopyMD5.Location = new System.Drawing.Point(356, 735);
            this.btnCopyMD5.Name = "btnCopyMD5";
            this.btnCopyMD5.Size = new System.Drawing.Size(75, 23);
            this.btnCopyMD5.TabIndex = 17;
            this.btnCopyMD5.Text = "Copy MD5";
            this.btnCopyMD5.UseVisualStyleBackColor = true;
            this.btnCopyMD5.Click += new System.EventHandler(this.btnCopyMD5_Click);
            // 
            // btnExportCsv
            // 
            this.btnExportCsv.Location = new System.Drawing.Point(684, 729);
            this.btnExportCsv.Name = "btnExportCsv";
            this.btnExportCsv.Size = new System.Drawing.Size(75, 23);
            this.btnExportCsv.TabIndex = 16;
            this.btnExportCsv.Text = "Export Excel";
            this.btnExportCsv.UseVisualStyleBackColor = true;
            this.btnExportCsv.Click += new System.EventHandler(this.btnExportCsv_Click);
            // 
            // dataGridViewErrors
            // 
            this.dataGridViewErrors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewErrors.Location = new System.Drawing.Point(22, 447);
            this.dataGridViewErrors.Name = "dataGridViewErrors";
            this.dataGridViewErrors.Size = new System.Drawing.Size(737, 276);
            this.dataGridViewErrors.TabIndex = 17;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(19, 429);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 13);
            this.label6.TabIndex = 26;
            this.label6.Text = "Detailed Validation Output";
            // 
            // progressBarVal
            // 
            this.progressBarVal.BackColor = System.Drawing.SystemColors.Control;
            this.progressBarVal.Location = new System.Drawing.Point(22, 151);
            this.progressBarVal.Name = "progressBarVal";
            this.progressBarVal.Size = new System.Drawing.Size(627, 25);
            this.progressBarVal.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarVal.TabIndex = 51;
            // 
            // labelProgress
            // 
            this.labelProgress.AutoSize = true;
            this.labelProgress.Location = new System.Drawing.Point(684, 194);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(0, 13);
            this.labelProgress.TabIndex = 28;
            // 
            // labelPercent
            // 
            this.labelPercent.AutoSize = true;
            this.labelPercent.Location = new System.Drawing.Point(652, 155);
            this.labelPercent.Name = "labelPercent";
            this.labelPercent.Size = new System.Drawing.Size(24, 13);
            this.labelPercent.TabIndex = 53;
            this.labelPercent.Text = "   %";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(684, 56);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 18;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btn_clean
            // 
            this.btn_clean.Location = new System.Drawing.Point(683, 116);
            this.btn_clean.Name = "btn_clean";
            this.btn_clean.Size = new System.Drawing.Size(75, 25);
            this.btn_clean.TabIndex = 13;
            this.btn_clean.Text = "Clean File \r";
            this.btn_clean.UseVisualStyleBackColor = true;
            this.btn_clean.Click += new System.EventHandler(this.btn_clean_Click);
            // 
            // checkBoxStockBroker
            // 
            this.checkBoxStockBroker.AutoSize = true;
            this.checkBoxStockBroker.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxStockBroker.Location = new System.Drawing.Point(204, 24);
            this.checkBoxStockBroker.Name = "checkBoxStockBroker";
            this.checkBoxStockBroker.Size = new System.Drawing.Size(88, 17);
            this.checkBoxStockBroker.TabIndex = 1;
            this.checkBoxStockBroker.Text = "Stock Broker";
            this.checkBoxStockBroker.UseVisualStyleBackColor = true;
            this.checkBoxStockBroker.CheckedChanged += new System.EventHandler(this.checkBoxStockBroker_CheckedChanged);
            // 
            // openFileDialogCombine
            // 
            this.openFileDialogCombine.FileName = "openFileDialogCombine";
            // 
            // labelSplitMin
            // 
            this.labelSplitMin.AutoSize = true;
            this.labelSplitMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSplitMin.ForeColor = System.Drawing.Color.Gray;
            this.labelSplitMin.Location = new System.Drawing.Point(25, 413);
            this.labelSplitMin.Name = "labelSplitMin";
            this.labelSplitMin.Size = new System.Drawing.Size(20, 12);
            this.labelSplitMin.TabIndex = 34;
            this.labelSplitMin.Text = "100";
            this.labelSplitMin.Visible = false;
            // 
            // trackBarSplit
            // 
            this.trackBarSplit.LargeChange = 100;
            this.trackBarSplit.Location = new System.Drawing.Point(22, 389);
            this.trackBarSplit.Margin = new System.Windows.Forms.Padding(1);
            this.trackBarSplit.Maximum = 2500;
            this.trackBarSplit.Minimum = 100;
            this.trackBarSplit.Name = "trackBarSplit";
            this.trackBarSplit.Size = new System.Drawing.Size(210, 45);
            this.trackBarSplit.SmallChange = 100;
            this.trackBarSplit.TabIndex = 32;
            this.trackBarSplit.TickFrequency = 100;
            this.trackBarSplit.Value = 2000;
            this.trackBarSplit.Visible = false;
            this.trackBarSplit.Scroll += new System.EventHandler(this.trackBarSplit_Scroll);
            // 
            // labelSplitMax
            // 
            this.labelSplitMax.AutoSize = true;
            this.labelSplitMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSplitMax.ForeColor = System.Drawing.Color.Gray;
            this.labelSplitMax.Location = new System.Drawing.Point(213, 413);
            this.labelSplitMax.Name = "labelSplitMax";
            this.labelSplitMax.Size = new System.Drawing.Size(25, 12);
            this.labelSplitMax.TabIndex = 35;
            this.labelSplitMax.Text = "2500";
            this.labelSplitMax.Visible = false;
            // 
            // radioButtonNoRecords
            // 
            this.radioButtonNoRecords.AutoSize = true;
            this.radioButtonNoRecords.Location = new System.Drawing.Point(3, 23);
            this.radioButtonNoRecords.Name = "radioButtonNoRecords";
            this.radioButtonNoRecords.Size = new System.Drawing.Size(97, 17);
            this.radioButtonNoRecords.TabIndex = 39;
            this.radioButtonNoRecords.TabStop = true;
            this.radioButtonNoRecords.Text = "No. of Records";
            this.radioButtonNoRecords.UseVisualStyleBackColor = true;
            this.radioButtonNoRecords.Visible = false;
            this.radioButtonNoRecords.CheckedChanged += new System.EventHandler(this.radioButtonNoRecords_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButtonNoFiles);
            this.groupBox2.Controls.Add(this.radioButtonNoRecords);
            this.groupBox2.Location = new System.Drawing.Point(264, 391);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(0);
            this.groupBox2.Size = new System.Drawing.Size(100, 44);
            this.groupBox2.TabIndex = 40;
            this.groupBox2.TabStop = false;
            this.groupBox2.Visible = false;
            // 
            // radioButtonNoFiles
            // 
            this.radioButtonNoFiles.AutoSize = true;
            this.radioButtonNoFiles.Location = new System.Drawing.Point(3, 4);
            this.radioButtonNoFiles.Name = "radioButtonNoFiles";
            this.radioButtonNoFiles.Size = new System.Drawing.Size(78, 17);
            this.radioButtonNoFiles.TabIndex = 38;
            this.radioButtonNoFiles.TabStop = true;
            this.radioButtonNoFiles.Text = "No. of Files";
            this.radioButtonNoFiles.UseVisualStyleBackColor = true;
            this.radioButtonNoFiles.Visible = false;
            this.radioButtonNoFiles.CheckedChanged += new System.EventHandler(this.radioButtonNoFiles_CheckedChanged);
            // 
            // textBoxSplit
            // 
            this.textBoxSplit.Location = new System.Drawing.Point(389, 397);
            this.textBoxSplit.Name = "textBoxSplit";
            this.textBoxSplit.ReadOnly = true;
            this.textBoxSplit.Size = new System.Drawing.Size(51, 20);
            this.textBoxSplit.TabIndex = 33;
            this.textBoxSplit.TabStop = false;
            this.textBoxSplit.Visible = false;
            // 
            // buttonCombineXml
            // 
            this.buttonCombineXml.Location = new System.Drawing.Point(461, 418);
            this.buttonCombineXml.Name = "buttonCombineXml";
            this.buttonCombineXml.Size = new System.Drawing.Size(75, 23);
            this.buttonCombineXml.TabIndex = 41;
            this.buttonCombineXml.Text = "Combine XML";
            this.buttonCombineXml.UseVisualStyleBackColor = true;
            this.buttonCombineXml.Visible = false;
            this.buttonCombineXml.Click += new System.EventHandler(this.buttonCombineXml_Click);
            // 
            // btn_splitXml
            // 
            this.btn_splitXml.Location = new System.Drawing.Point(461, 394);
            this.btn_splitXml.Name = "btn_splitXml";
            this.btn_splitXml.Size = new System.Drawing.Size(75, 23);
            this.btn_splitXml.TabIndex = 31;
            this.btn_splitXml.Text = "Split XML";
            this.btn_splitXml.UseVisualStyleBackColor = true;
            this.btn_splitXml.Visible = false;
            this.btn_splitXml.Click += new System.EventHandler(this.btn_splitXml_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(770, 761);
            this.Controls.Add(this.buttonCombineXml);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.checkBoxStockBroker);
            this.Controls.Add(this.labelSplitMax);
            this.Controls.Add(this.labelSplitMin);
            this.Controls.Add(this.textBoxSplit);
            this.Controls.Add(this.trackBarSplit);
            this.Controls.Add(this.btn_splitXml);
            this.Controls.Add(this.btn_clean);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.labelPercent);
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.progressBarVal);
            this.Controls.Add(this.dataGridViewErrors);
            this.Controls.Add(this.btnExportCsv);
            this.Controls.Add(this.btnCopyMD5);
            this.Controls.Add(this.labelMd5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.maskedTextBoxInstCode);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxMonth);
            this.Controls.Add(this.labelYear);
            this.Controls.Add(this.comboBoxYear);
            this.Controls.Add(this.btn_SaveFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_result);
            this.Controls.Add(this.btn_browseXmlFile);
            this.Controls.Add(this.textBox_xmlFilePath);
            this.Controls.Add(this.label_XMLfile);
            this.Controls.Add(this.btn_validate);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.groupBox_FileType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_FileType);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(786, 800);
            this.MinimumSize = new System.Drawing.Size(786, 394);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BelriRio XML Validator Ver.  2.4";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.groupBox_FileType.ResumeLayout(false);
            this.groupBox_FileType.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewErrors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSplit)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        // declare controls/variables
        private System.Windows.Forms.RadioButton radioButton_CTR;
        private System.Windows.Forms.RadioButton radioButton_EFTIN;
        private System.Windows.Forms.RadioButton radioButton_EFTOUT;
        private System.Windows.Forms.Label label_FileType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox_FileType;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btn_validate;
        private System.Windows.Forms.Label label_XMLfile;
        private System.Windows.Forms.TextBox textBox_xmlFilePath;
        private System.Windows.Forms.Button btn_browseXmlFile;
        private System.Windows.Forms.TextBox textBox_result;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btn_SaveFile;
        private System.Windows.Forms.ComboBox comboBoxYear;
        private System.Windows.Forms.Label labelYear;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxMonth;
        private System.Windows.Forms.RadioButton radioButton1stHalf;
        private System.Windows.Forms.RadioButton radioButton2ndHalf;
        private System.Windows.Forms.RadioButton radioButtonMonthly;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxInstCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelMd5;
        private System.Windows.Forms.Button btnCopyMD5;
        private System.Windows.Forms.Button btnExportCsv;
        private System.Windows.Forms.DataGridView dataGridViewErrors;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ProgressBar progressBarVal;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.Label labelPercent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btn_clean;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.CheckBox checkBoxStockBroker;
        private System.Windows.Forms.OpenFileDialog openFileDialogCombine;
        private System.Windows.Forms.Label labelSplitMin;
        private System.Windows.Forms.TrackBar trackBarSplit;
        private System.Windows.Forms.Label labelSplitMax;
        private System.Windows.Forms.RadioButton radioButtonNoRecords;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButtonNoFiles;
        private System.Windows.Forms.TextBox textBoxSplit;
        private System.Windows.Forms.Button buttonCombineXml;
        private System.Windows.Forms.Button btn_splitXml;
    }
}
