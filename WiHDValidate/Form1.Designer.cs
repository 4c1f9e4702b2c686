namespace WiHDValidate
{
    partial class Form1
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.mListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.mBtnStartTest = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.mBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.mLabelMacAddress = new System.Windows.Forms.Label();
            this.mLabelTemperature1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.mLabelTemperature2 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.mLabelResult = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.mBtnAbortTest = new System.Windows.Forms.Button();
            this.mRichTextBox = new System.Windows.Forms.RichTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.mLabelSignalStrength = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mBtnReloadTestFileAndSettingFile = new System.Windows.Forms.Button();
            this.mBtnSave = new System.Windows.Forms.Button();
            this.mBtnEdit = new System.Windows.Forms.Button();
            this.mEditBoxHostVersionNo = new System.Windows.Forms.TextBox();
            this.mEditBoxEmbeddedVersionNo = new System.Windows.Forms.TextBox();
            this.mEditBoxMinimumSignalStrength = new System.Windows.Forms.TextBox();
            this.mEditBoxMaximumTemperatureDifference = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.mTimer = new System.Windows.Forms.Timer(this.components);
            this.mBtnOpenTestFile = new System.Windows.Forms.Button();
            this.mBtnOpenSettingFile = new System.Windows.Forms.Button();
            this.mEditBoxTestFileName = new System.Windows.Forms.TextBox();
            this.mEditBoxSettingFileName = new System.Windows.Forms.TextBox();
            this.mPictureBox = new System.Windows.Forms.PictureBox();
            this.mLabelProgressPercentage = new System.Windows.Forms.Label();
            this.mEditBoxWiHDModuleSerailNo = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.mCheckBoxSelectReportFileOption = new System.Windows.Forms.CheckBox();
            this.mEditBoxReportFileName = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.Silver;
            this.statusStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel5,
            this.toolStripStatusLabel6,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 662);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1104, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "mStatusStrip";
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.AutoSize = false;
            this.toolStripStatusLabel4.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(100, 17);
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.AutoSize = false;
            this.toolStripStatusLabel5.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new System.Drawing.Size(100, 17);
            // 
            // toolStripStatusLabel6
            // 
            this.toolStripStatusLabel6.AutoSize = false;
            this.toolStripStatusLabel6.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel6.Name = "toolStripStatusLabel6";
            this.toolStripStatusLabel6.Size = new System.Drawing.Size(100, 17);
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.AutoSize = false;
            this.toolStripStatusLabel1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(100, 22);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.AutoSize = false;
            this.toolStripStatusLabel2.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(100, 22);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel3.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(889, 22);
            this.toolStripStatusLabel3.Spring = true;
            // 
            // mListView
            // 
            this.mListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.mListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mListView.FullRowSelect = true;
            this.mListView.GridLines = true;
            this.mListView.Location = new System.Drawing.Point(12, 12);
            this.mListView.Name = "mListView";
            this.mListView.Size = new System.Drawing.Size(1074, 319);
            this.mListView.TabIndex = 1;
            this.mListView.UseCompatibleStateImageBehavior = false;
            this.mListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Sr.No";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Task";
            this.columnHeader2.Width = 238;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Result";
            // 
            // mBtnStartTest
            // 
            this.mBtnStartTest.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnStartTest.Location = new System.Drawing.Point(174, 14);
            this.mBtnStartTest.Name = "mBtnStartTest";
            this.mBtnStartTest.Size = new System.Drawing.Size(111, 43);
            this.mBtnStartTest.TabIndex = 4;
            this.mBtnStartTest.Text = "&Start Test";
            this.mBtnStartTest.UseVisualStyleBackColor = true;
            this.mBtnStartTest.Click += new System.EventHandler(this.mBtnStartTest_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(12, 73);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 32);
            this.label1.TabIndex = 5;
            this.label1.Text = "MAC:";
            // 
            // mBackgroundWorker
            // 
            this.mBackgroundWorker.WorkerReportsProgress = true;
            this.mBackgroundWorker.WorkerSupportsCancellation = true;
            this.mBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.mBackgroundWorker_DoWork);
            this.mBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.mBackgroundWorker_RunWorkerCompleted);
            this.mBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.mBackgroundWorker_ProgressChanged);
            // 
            // mLabelMacAddress
            // 
            this.mLabelMacAddress.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLabelMacAddress.ForeColor = System.Drawing.Color.Orchid;
            this.mLabelMacAddress.Location = new System.Drawing.Point(102, 73);
            this.mLabelMacAddress.Name = "mLabelMacAddress";
            this.mLabelMacAddress.Size = new System.Drawing.Size(368, 34);
            this.mLabelMacAddress.TabIndex = 6;
            // 
            // mLabelTemperature1
            // 
            this.mLabelTemperature1.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLabelTemperature1.ForeColor = System.Drawing.Color.Yellow;
            this.mLabelTemperature1.Location = new System.Drawing.Point(277, 168);
            this.mLabelTemperature1.Name = "mLabelTemperature1";
            this.mLabelTemperature1.Size = new System.Drawing.Size(193, 34);
            this.mLabelTemperature1.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(12, 168);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(249, 32);
            this.label4.TabIndex = 7;
            this.label4.Text = "Temperature 1:";
            // 
            // mLabelTemperature2
            // 
            this.mLabelTemperature2.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLabelTemperature2.ForeColor = System.Drawing.Color.Yellow;
            this.mLabelTemperature2.Location = new System.Drawing.Point(277, 214);
            this.mLabelTemperature2.Name = "mLabelTemperature2";
            this.mLabelTemperature2.Size = new System.Drawing.Size(193, 34);
            this.mLabelTemperature2.TabIndex = 11;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = System.Drawing.Color.White;
            this.label8.Location = new System.Drawing.Point(12, 214);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(249, 32);
            this.label8.TabIndex = 10;
            this.label8.Text = "Temperature 2:";
            // 
            // mLabelResult
            // 
            this.mLabelResult.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLabelResult.ForeColor = System.Drawing.Color.Orange;
            this.mLabelResult.Location = new System.Drawing.Point(131, 263);
            this.mLabelResult.Name = "mLabelResult";
            this.mLabelResult.Size = new System.Drawing.Size(339, 34);
            this.mLabelResult.TabIndex = 14;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Location = new System.Drawing.Point(12, 263);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(121, 32);
            this.label11.TabIndex = 13;
            this.label11.Text = "Result:";
            // 
            // mBtnAbortTest
            // 
            this.mBtnAbortTest.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnAbortTest.Location = new System.Drawing.Point(356, 14);
            this.mBtnAbortTest.Name = "mBtnAbortTest";
            this.mBtnAbortTest.Size = new System.Drawing.Size(114, 43);
            this.mBtnAbortTest.TabIndex = 16;
            this.mBtnAbortTest.Text = "&Abort Test";
            this.mBtnAbortTest.UseVisualStyleBackColor = true;
            this.mBtnAbortTest.Click += new System.EventHandler(this.mBtnAbortTest_Click);
            // 
            // mRichTextBox
            // 
            this.mRichTextBox.Location = new System.Drawing.Point(749, 233);
            this.mRichTextBox.Name = "mRichTextBox";
            this.mRichTextBox.ReadOnly = true;
            this.mRichTextBox.Size = new System.Drawing.Size(31, 22);
            this.mRichTextBox.TabIndex = 17;
            this.mRichTextBox.Text = "";
            this.mRichTextBox.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.mLabelSignalStrength);
            this.panel1.Controls.Add(this.mBtnAbortTest);
            this.panel1.Controls.Add(this.mRichTextBox);
            this.panel1.Controls.Add(this.mBtnStartTest);
            this.panel1.Controls.Add(this.mLabelResult);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.mLabelTemperature2);
            this.panel1.Controls.Add(this.mLabelMacAddress);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.mLabelTemperature1);
            this.panel1.Location = new System.Drawing.Point(602, 337);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(484, 310);
            this.panel1.TabIndex = 18;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(12, 121);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(259, 32);
            this.label5.TabIndex = 18;
            this.label5.Text = "Signal Strength:";
            // 
            // mLabelSignalStrength
            // 
            this.mLabelSignalStrength.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLabelSignalStrength.ForeColor = System.Drawing.Color.GreenYellow;
            this.mLabelSignalStrength.Location = new System.Drawing.Point(277, 121);
            this.mLabelSignalStrength.Name = "mLabelSignalStrength";
            this.mLabelSignalStrength.Size = new System.Drawing.Size(193, 34);
            this.mLabelSignalStrength.TabIndex = 19;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.mBtnReloadTestFileAndSettingFile);
            this.groupBox1.Controls.Add(this.mBtnSave);
            this.groupBox1.Controls.Add(this.mBtnEdit);
            this.groupBox1.Controls.Add(this.mEditBoxHostVersionNo);
            this.groupBox1.Controls.Add(this.mEditBoxEmbeddedVersionNo);
            this.groupBox1.Controls.Add(this.mEditBoxMinimumSignalStrength);
            this.groupBox1.Controls.Add(this.mEditBoxMaximumTemperatureDifference);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(12, 414);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(306, 233);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Expected Data";
            this.groupBox1.UseCompatibleTextRendering = true;
            // 
            // mBtnReloadTestFileAndSettingFile
            // 
            this.mBtnReloadTestFileAndSettingFile.Location = new System.Drawing.Point(210, 126);
            this.mBtnReloadTestFileAndSettingFile.Name = "mBtnReloadTestFileAndSettingFile";
            this.mBtnReloadTestFileAndSettingFile.Size = new System.Drawing.Size(90, 66);
            this.mBtnReloadTestFileAndSettingFile.TabIndex = 10;
            this.mBtnReloadTestFileAndSettingFile.Text = "Reload Test File And Setting File";
            this.mBtnReloadTestFileAndSettingFile.UseVisualStyleBackColor = true;
            this.mBtnReloadTestFileAndSettingFile.Click += new System.EventHandler(this.mBtnReloadTestFileAndSettingFile_Click);
            // 
            // mBtnSave
            // 
            this.mBtnSave.Location = new System.Drawing.Point(100, 154);
            this.mBtnSave.Name = "mBtnSave";
            this.mBtnSave.Size = new System.Drawing.Size(79, 23);
            this.mBtnSave.TabIndex = 9;
            this.mBtnSave.Text = "Save";
            this.mBtnSave.UseVisualStyleBackColor = true;
            this.mBtnSave.Click += new System.EventHandler(this.mBtnSave_Click);
            // 
            // mBtnEdit
            // 
            this.mBtnEdit.Location = new System.Drawing.Point(9, 154);
            this.mBtnEdit.Name = "mBtnEdit";
            this.mBtnEdit.Size = new System.Drawing.Size(79, 23);
            this.mBtnEdit.TabIndex = 8;
            this.mBtnEdit.Text = "Edit";
            this.mBtnEdit.UseVisualStyleBackColor = true;
            this.mBtnEdit.Click += new System.EventHandler(this.mBtnEdit_Click);
            // 
            // mEditBoxHostVersionNo
            // 
            this.mEditBoxHostVersionNo.Location = new System.Drawing.Point(21, 205);
            this.mEditBoxHostVersionNo.Name = "mEditBoxHostVersionNo";
            this.mEditBoxHostVersionNo.ReadOnly = true;
            this.mEditBoxHostVersionNo.Size = new System.Drawing.Size(291, 20);
            this.mEditBoxHostVersionNo.TabIndex = 7;
            this.mEditBoxHostVersionNo.Visible = false;
            // 
            // mEditBoxEmbeddedVersionNo
            // 
            this.mEditBoxEmbeddedVersionNo.Location = new System.Drawing.Point(9, 33);
            this.mEditBoxEmbeddedVersionNo.Name = "mEditBoxEmbeddedVersionNo";
            this.mEditBoxEmbeddedVersionNo.ReadOnly = true;
            this.mEditBoxEmbeddedVersionNo.Size = new System.Drawing.Size(291, 20);
            this.mEditBoxEmbeddedVersionNo.TabIndex = 6;
            // 
            // mEditBoxMinimumSignalStrength
            // 
            this.mEditBoxMinimumSignalStrength.Location = new System.Drawing.Point(9, 81);
            this.mEditBoxMinimumSignalStrength.Name = "mEditBoxMinimumSignalStrength";
            this.mEditBoxMinimumSignalStrength.ReadOnly = true;
            this.mEditBoxMinimumSignalStrength.Size = new System.Drawing.Size(79, 20);
            this.mEditBoxMinimumSignalStrength.TabIndex = 5;
            // 
            // mEditBoxMaximumTemperatureDifference
            // 
            this.mEditBoxMaximumTemperatureDifference.Location = new System.Drawing.Point(9, 128);
            this.mEditBoxMaximumTemperatureDifference.Name = "mEditBoxMaximumTemperatureDifference";
            this.mEditBoxMaximumTemperatureDifference.ReadOnly = true;
            this.mEditBoxMaximumTemperatureDifference.Size = new System.Drawing.Size(79, 20);
            this.mEditBoxMaximumTemperatureDifference.TabIndex = 4;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(6, 111);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(169, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Maximum Temperature Difference:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(6, 65);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(126, 13);
            this.label9.TabIndex = 2;
            this.label9.Text = "Minimum Signal Strength:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(6, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Embedded Version No.:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(18, 186);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Host Version No.:";
            this.label2.Visible = false;
            // 
            // mTimer
            // 
            this.mTimer.Enabled = true;
            this.mTimer.Interval = 1000;
            this.mTimer.Tick += new System.EventHandler(this.mTimer_Tick);
            // 
            // mBtnOpenTestFile
            // 
            this.mBtnOpenTestFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mBtnOpenTestFile.Location = new System.Drawing.Point(12, 351);
            this.mBtnOpenTestFile.Name = "mBtnOpenTestFile";
            this.mBtnOpenTestFile.Size = new System.Drawing.Size(108, 23);
            this.mBtnOpenTestFile.TabIndex = 20;
            this.mBtnOpenTestFile.Text = "Open Test File...";
            this.mBtnOpenTestFile.UseVisualStyleBackColor = true;
            this.mBtnOpenTestFile.Click += new System.EventHandler(this.mBtnOpenTestFile_Click);
            // 
            // mBtnOpenSettingFile
            // 
            this.mBtnOpenSettingFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mBtnOpenSettingFile.Location = new System.Drawing.Point(12, 380);
            this.mBtnOpenSettingFile.Name = "mBtnOpenSettingFile";
            this.mBtnOpenSettingFile.Size = new System.Drawing.Size(108, 23);
            this.mBtnOpenSettingFile.TabIndex = 21;
            this.mBtnOpenSettingFile.Text = "Open Setting File...";
            this.mBtnOpenSettingFile.UseVisualStyleBackColor = true;
            this.mBtnOpenSettingFile.Click += new System.EventHandler(this.mBtnOpenSettingFile_Click);
            // 
            // mEditBoxTestFileName
            // 
            this.mEditBoxTestFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mEditBoxTestFileName.Location = new System.Drawing.Point(126, 353);
            this.mEditBoxTestFileName.Name = "mEditBoxTestFileName";
            this.mEditBoxTestFileName.ReadOnly = true;
            this.mEditBoxTestFileName.Size = new System.Drawing.Size(470, 20);
            this.mEditBoxTestFileName.TabIndex = 22;
            // 
            // mEditBoxSettingFileName
            // 
            this.mEditBoxSettingFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mEditBoxSettingFileName.Location = new System.Drawing.Point(126, 383);
            this.mEditBoxSettingFileName.Name = "mEditBoxSettingFileName";
            this.mEditBoxSettingFileName.ReadOnly = true;
            this.mEditBoxSettingFileName.Size = new System.Drawing.Size(470, 20);
            this.mEditBoxSettingFileName.TabIndex = 23;
            // 
            // mPictureBox
            // 
            this.mPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mPictureBox.Image = global::WiHDValidate.Properties.Resources.progress1;
            this.mPictureBox.Location = new System.Drawing.Point(458, 560);
            this.mPictureBox.Name = "mPictureBox";
            this.mPictureBox.Size = new System.Drawing.Size(32, 32);
            this.mPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.mPictureBox.TabIndex = 24;
            this.mPictureBox.TabStop = false;
            this.mPictureBox.Visible = false;
            // 
            // mLabelProgressPercentage
            // 
            this.mLabelProgressPercentage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mLabelProgressPercentage.AutoSize = true;
            this.mLabelProgressPercentage.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLabelProgressPercentage.ForeColor = System.Drawing.Color.Yellow;
            this.mLabelProgressPercentage.Location = new System.Drawing.Point(439, 606);
            this.mLabelProgressPercentage.Name = "mLabelProgressPercentage";
            this.mLabelProgressPercentage.Size = new System.Drawing.Size(77, 32);
            this.mLabelProgressPercentage.TabIndex = 25;
            this.mLabelProgressPercentage.Text = "0 %";
            this.mLabelProgressPercentage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.mLabelProgressPercentage.Visible = false;
            // 
            // mEditBoxWiHDModuleSerailNo
            // 
            this.mEditBoxWiHDModuleSerailNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mEditBoxWiHDModuleSerailNo.BackColor = System.Drawing.Color.Thistle;
            this.mEditBoxWiHDModuleSerailNo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mEditBoxWiHDModuleSerailNo.Location = new System.Drawing.Point(336, 446);
            this.mEditBoxWiHDModuleSerailNo.Name = "mEditBoxWiHDModuleSerailNo";
            this.mEditBoxWiHDModuleSerailNo.Size = new System.Drawing.Size(260, 26);
            this.mEditBoxWiHDModuleSerailNo.TabIndex = 27;
            this.mEditBoxWiHDModuleSerailNo.Text = "WiHD_MODULE_1";
            this.mEditBoxWiHDModuleSerailNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.mEditBoxWiHDModuleSerailNo.Leave += new System.EventHandler(this.mEditBoxWiHDModuleSerailNo_Leave);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(361, 421);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(196, 20);
            this.label6.TabIndex = 26;
            this.label6.Text = "WiHD Module Serial No. #:";
            // 
            // mCheckBoxSelectReportFileOption
            // 
            this.mCheckBoxSelectReportFileOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mCheckBoxSelectReportFileOption.AutoSize = true;
            this.mCheckBoxSelectReportFileOption.ForeColor = System.Drawing.Color.White;
            this.mCheckBoxSelectReportFileOption.Location = new System.Drawing.Point(471, 494);
            this.mCheckBoxSelectReportFileOption.Name = "mCheckBoxSelectReportFileOption";
            this.mCheckBoxSelectReportFileOption.Size = new System.Drawing.Size(125, 17);
            this.mCheckBoxSelectReportFileOption.TabIndex = 28;
            this.mCheckBoxSelectReportFileOption.Text = "Individual Report File";
            this.mCheckBoxSelectReportFileOption.UseVisualStyleBackColor = true;
            this.mCheckBoxSelectReportFileOption.CheckedChanged += new System.EventHandler(this.mCheckBoxSelectReportFileOption_CheckedChanged);
            // 
            // mEditBoxReportFileName
            // 
            this.mEditBoxReportFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mEditBoxReportFileName.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.mEditBoxReportFileName.ForeColor = System.Drawing.Color.Black;
            this.mEditBoxReportFileName.Location = new System.Drawing.Point(336, 521);
            this.mEditBoxReportFileName.Name = "mEditBoxReportFileName";
            this.mEditBoxReportFileName.ReadOnly = true;
            this.mEditBoxReportFileName.Size = new System.Drawing.Size(260, 20);
            this.mEditBoxReportFileName.TabIndex = 29;
            // 
            // label10
            // 
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label10.AutoSize = true;
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(333, 498);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(87, 13);
            this.label10.TabIndex = 30;
            this.label10.Text = "Report Filename:";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1104, 684);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.mEditBoxReportFileName);
            this.Controls.Add(this.mCheckBoxSelectReportFileOption);
            this.Controls.Add(this.mEditBoxWiHDModuleSerailNo);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.mLabelProgressPercentage);
            this.Controls.Add(this.mPictureBox);
            this.Controls.Add(this.mEditBoxSettingFileName);
            this.Controls.Add(this.mEditBoxTestFileName);
            this.Controls.Add(this.mBtnOpenSettingFile);
            this.Controls.Add(this.mBtnOpenTestFile);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.mListView);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1112, 718);
            this.Name = "Form1";
            this.Text = "Validate WiHD";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ListView mListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.Button mBtnStartTest;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker mBackgroundWorker;
        private System.Windows.Forms.Label mLabelMacAddress;
        private System.Windows.Forms.Label mLabelTemperature1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label mLabelTemperature2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button mBtnAbortTest;
        private System.Windows.Forms.Label mLabelResult;
        private System.Windows.Forms.RichTextBox mRichTextBox;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox mEditBoxHostVersionNo;
        private System.Windows.Forms.TextBox mEditBoxEmbeddedVersionNo;
        private System.Windows.Forms.TextBox mEditBoxMinimumSignalStrength;
        private System.Windows.Forms.TextBox mEditBoxMaximumTemperatureDifference;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Timer mTimer;
        private System.Windows.Forms.Button mBtnSave;
        private System.Windows.Forms.Button mBtnEdit;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label mLabelSignalStrength;
        private System.Windows.Forms.Button mBtnOpenTestFile;
        private System.Windows.Forms.Button mBtnOpenSettingFile;
        private System.Windows.Forms.TextBox mEditBoxTestFileName;
        private System.Windows.Forms.TextBox mEditBoxSettingFileName;
        private System.Windows.Forms.PictureBox mPictureBox;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel4;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel5;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel6;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.Label mLabelProgressPercentage;
        private System.Windows.Forms.Button mBtnReloadTestFileAndSettingFile;
        private System.Windows.Forms.TextBox mEditBoxWiHDModuleSerailNo;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox mCheckBoxSelectReportFileOption;
        private System.Windows.Forms.TextBox mEditBoxReportFileName;
        private System.Windows.Forms.Label label10;
    }
}
