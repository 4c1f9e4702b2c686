namespace LorraTo
{
    partial class DlgEmbeddedFirmwareUpgrade
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mEditBoxUpgradeEmbeddedSoftware = new System.Windows.Forms.TextBox();
            this.mBtnOpenFile = new System.Windows.Forms.Button();
            this.mBtnUpgradeEmbedded = new System.Windows.Forms.Button();
            this.mBtnExit = new System.Windows.Forms.Button();
            this.mStatusStrip = new System.Windows.Forms.StatusStrip();
            this.mToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.mToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.label1 = new System.Windows.Forms.Label();
            this.mLabelImageInfo = new System.Windows.Forms.Label();
            this.mLabelEndTime = new System.Windows.Forms.Label();
            this.mLabelStartTime = new System.Windows.Forms.Label();
            this.mTimer = new System.Windows.Forms.Timer(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.mEditBoxPassCount = new System.Windows.Forms.TextBox();
            this.mEditBoxRepeatCount = new System.Windows.Forms.TextBox();
            this.mErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.mEditBoxFailCount = new System.Windows.Forms.TextBox();
            this.mCheckBoxImage2 = new System.Windows.Forms.CheckBox();
            this.mComboBoxProgrammingInterface = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.mStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mEditBoxUpgradeEmbeddedSoftware
            // 
            this.mEditBoxUpgradeEmbeddedSoftware.Location = new System.Drawing.Point(115, 13);
            this.mEditBoxUpgradeEmbeddedSoftware.Name = "mEditBoxUpgradeEmbeddedSoftware";
            this.mEditBoxUpgradeEmbeddedSoftware.Size = new System.Drawing.Size(693, 20);
            this.mEditBoxUpgradeEmbeddedSoftware.TabIndex = 16;
            this.mEditBoxUpgradeEmbeddedSoftware.Leave += new System.EventHandler(this.mEditBoxUpgradeEmbeddedSoftware_Leave);
            // 
            // mBtnOpenFile
            // 
            this.mBtnOpenFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnOpenFile.Location = new System.Drawing.Point(12, 9);
            this.mBtnOpenFile.Name = "mBtnOpenFile";
            this.mBtnOpenFile.Size = new System.Drawing.Size(97, 24);
            this.mBtnOpenFile.TabIndex = 15;
            this.mBtnOpenFile.Text = "Open File...";
            this.mBtnOpenFile.UseVisualStyleBackColor = true;
            this.mBtnOpenFile.Click += new System.EventHandler(this.mBtnOpenFile_Click);
            // 
            // mBtnUpgradeEmbedded
            // 
            this.mBtnUpgradeEmbedded.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnUpgradeEmbedded.Location = new System.Drawing.Point(343, 94);
            this.mBtnUpgradeEmbedded.Name = "mBtnUpgradeEmbedded";
            this.mBtnUpgradeEmbedded.Size = new System.Drawing.Size(121, 24);
            this.mBtnUpgradeEmbedded.TabIndex = 35;
            this.mBtnUpgradeEmbedded.Text = "Upgrade SB92xx ...";
            this.mBtnUpgradeEmbedded.UseVisualStyleBackColor = true;
            this.mBtnUpgradeEmbedded.Click += new System.EventHandler(this.mBtnUpgradeEmbedded_Click);
            // 
            // mBtnExit
            // 
            this.mBtnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnExit.Location = new System.Drawing.Point(538, 94);
            this.mBtnExit.Name = "mBtnExit";
            this.mBtnExit.Size = new System.Drawing.Size(97, 24);
            this.mBtnExit.TabIndex = 37;
            this.mBtnExit.Text = "Exit";
            this.mBtnExit.UseVisualStyleBackColor = true;
            this.mBtnExit.Click += new System.EventHandler(this.mBtnExit_Click);
            // 
            // mStatusStrip
            // 
            this.mStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mToolStripProgressBar,
            this.mToolStripStatusLabel});
            this.mStatusStrip.Location = new System.Drawing.Point(0, 131);
            this.mStatusStrip.Name = "mStatusStrip";
            this.mStatusStrip.Size = new System.Drawing.Size(820, 23);
            this.mStatusStrip.SizingGrip = false;
            this.mStatusStrip.Stretch = false;
            this.mStatusStrip.TabIndex = 38;
            // 
            // mToolStripProgressBar
            // 
            this.mToolStripProgressBar.Name = "mToolStripProgressBar";
            this.mToolStripProgressBar.Size = new System.Drawing.Size(110, 17);
            // 
            // mToolStripStatusLabel
            // 
            this.mToolStripStatusLabel.Name = "mToolStripStatusLabel";
            this.mToolStripStatusLabel.Size = new System.Drawing.Size(693, 18);
            this.mToolStripStatusLabel.Spring = true;
            this.mToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mBackgroundWorker
            // 
            this.mBackgroundWorker.WorkerReportsProgress = true;
            this.mBackgroundWorker.WorkerSupportsCancellation = true;
            this.mBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.mBackgroundWorker_DoWork);
            this.mBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.mBackgroundWorker_RunWorkerCompleted);
            this.mBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.mBackgroundWorker_ProgressChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(53, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "Image Size:";
            // 
            // mLabelImageInfo
            // 
            this.mLabelImageInfo.AutoSize = true;
            this.mLabelImageInfo.BackColor = System.Drawing.Color.Yellow;
            this.mLabelImageInfo.Location = new System.Drawing.Point(121, 43);
            this.mLabelImageInfo.Name = "mLabelImageInfo";
            this.mLabelImageInfo.Size = new System.Drawing.Size(35, 13);
            this.mLabelImageInfo.TabIndex = 42;
            this.mLabelImageInfo.Text = "label2";
            // 
            // mLabelEndTime
            // 
            this.mLabelEndTime.AutoSize = true;
            this.mLabelEndTime.Location = new System.Drawing.Point(9, 94);
            this.mLabelEndTime.Name = "mLabelEndTime";
            this.mLabelEndTime.Size = new System.Drawing.Size(55, 13);
            this.mLabelEndTime.TabIndex = 43;
            this.mLabelEndTime.Text = "End Time:";
            // 
            // mLabelStartTime
            // 
            this.mLabelStartTime.AutoSize = true;
            this.mLabelStartTime.Location = new System.Drawing.Point(9, 73);
            this.mLabelStartTime.Name = "mLabelStartTime";
            this.mLabelStartTime.Size = new System.Drawing.Size(58, 13);
            this.mLabelStartTime.TabIndex = 44;
            this.mLabelStartTime.Text = "Start Time:";
            // 
            // mTimer
            // 
            this.mTimer.Enabled = true;
            this.mTimer.Interval = 500;
            this.mTimer.Tick += new System.EventHandler(this.mTimer_Tick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(583, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 58;
            this.label4.Text = "FAIL:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(508, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 13);
            this.label3.TabIndex = 57;
            this.label3.Text = "PASS:";
            // 
            // mEditBoxPassCount
            // 
            this.mEditBoxPassCount.Location = new System.Drawing.Point(511, 63);
            this.mEditBoxPassCount.Name = "mEditBoxPassCount";
            this.mEditBoxPassCount.ReadOnly = true;
            this.mEditBoxPassCount.Size = new System.Drawing.Size(59, 20);
            this.mEditBoxPassCount.TabIndex = 54;
            this.mEditBoxPassCount.Text = "0";
            // 
            // mEditBoxRepeatCount
            // 
            this.mEditBoxRepeatCount.Location = new System.Drawing.Point(420, 63);
            this.mEditBoxRepeatCount.Name = "mEditBoxRepeatCount";
            this.mEditBoxRepeatCount.Size = new System.Drawing.Size(73, 20);
            this.mEditBoxRepeatCount.TabIndex = 53;
            this.mEditBoxRepeatCount.Tag = "10";
            this.mEditBoxRepeatCount.Text = "1";
            this.mEditBoxRepeatCount.TextChanged += new System.EventHandler(this.mEditBoxRepeatCount_TextChanged);
            // 
            // mErrorProvider
            // 
            this.mErrorProvider.ContainerControl = this;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(417, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 56;
            this.label2.Text = "Repeat Count:";
            // 
            // mEditBoxFailCount
            // 
            this.mEditBoxFailCount.Location = new System.Drawing.Point(586, 63);
            this.mEditBoxFailCount.Name = "mEditBoxFailCount";
            this.mEditBoxFailCount.ReadOnly = true;
            this.mEditBoxFailCount.Size = new System.Drawing.Size(49, 20);
            this.mEditBoxFailCount.TabIndex = 55;
            this.mEditBoxFailCount.Text = "0";
            // 
            // mCheckBoxImage2
            // 
            this.mCheckBoxImage2.AutoSize = true;
            this.mCheckBoxImage2.Checked = true;
            this.mCheckBoxImage2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mCheckBoxImage2.Location = new System.Drawing.Point(691, 100);
            this.mCheckBoxImage2.Name = "mCheckBoxImage2";
            this.mCheckBoxImage2.Size = new System.Drawing.Size(61, 17);
            this.mCheckBoxImage2.TabIndex = 59;
            this.mCheckBoxImage2.Text = "Image2";
            this.mCheckBoxImage2.UseVisualStyleBackColor = true;
            this.mCheckBoxImage2.CheckedChanged += new System.EventHandler(this.mCheckBoxImage2_CheckedChanged);
            // 
            // mComboBoxProgrammingInterface
            // 
            this.mComboBoxProgrammingInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboBoxProgrammingInterface.FormattingEnabled = true;
            this.mComboBoxProgrammingInterface.Location = new System.Drawing.Point(654, 62);
            this.mComboBoxProgrammingInterface.Name = "mComboBoxProgrammingInterface";
            this.mComboBoxProgrammingInterface.Size = new System.Drawing.Size(154, 21);
            this.mComboBoxProgrammingInterface.TabIndex = 60;
            this.mComboBoxProgrammingInterface.SelectedIndexChanged += new System.EventHandler(this.mComboBoxProgrammingInterface_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(651, 46);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(116, 13);
            this.label5.TabIndex = 61;
            this.label5.Text = "Programming Interface:";
            // 
            // DlgEmbeddedFirmwareUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(820, 154);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.mComboBoxProgrammingInterface);
            this.Controls.Add(this.mCheckBoxImage2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mEditBoxPassCount);
            this.Controls.Add(this.mEditBoxRepeatCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mEditBoxFailCount);
            this.Controls.Add(this.mLabelStartTime);
            this.Controls.Add(this.mLabelEndTime);
            this.Controls.Add(this.mLabelImageInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mStatusStrip);
            this.Controls.Add(this.mBtnExit);
            this.Controls.Add(this.mBtnUpgradeEmbedded);
            this.Controls.Add(this.mEditBoxUpgradeEmbeddedSoftware);
            this.Controls.Add(this.mBtnOpenFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgEmbeddedFirmwareUpgrade";
            this.ShowInTaskbar = false;
            this.Text = "Embedded Firmware Upgrade";
            this.Load += new System.EventHandler(this.DlgEmbeddedFirmwareUpgrade_Load);
            this.mStatusStrip.ResumeLayout(false);
            this.mStatusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox mEditBoxUpgradeEmbeddedSoftware;
        private System.Windows.Forms.Button mBtnOpenFile;
        private System.Windows.Forms.Button mBtnUpgradeEmbedded;
        private System.Windows.Forms.Button mBtnExit;
        private System.Windows.Forms.StatusStrip mStatusStrip;
        private System.Windows.Forms.ToolStripProgressBar mToolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel mToolStripStatusLabel;
        private System.ComponentModel.BackgroundWorker mBackgroundWorker;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label mLabelImageInfo;
        private System.Windows.Forms.Label mLabelEndTime;
        private System.Windows.Forms.Label mLabelStartTime;
        private System.Windows.Forms.Timer mTimer;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox mEditBoxPassCount;
        private System.Windows.Forms.TextBox mEditBoxRepeatCount;
        private System.Windows.Forms.ErrorProvider mErrorProvider;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox mEditBoxFailCount;
        private System.Windows.Forms.CheckBox mCheckBoxImage2;
        private System.Windows.Forms.ComboBox mComboBoxProgrammingInterface;
        private System.Windows.Forms.Label label5;
    }
}
