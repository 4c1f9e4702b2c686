namespace LorraTo
{
    partial class DlgHostFirmwareUpgrade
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
            this.mEditBoxUpgradeHostSoftware = new System.Windows.Forms.TextBox();
            this.mBtnOpenFile = new System.Windows.Forms.Button();
            this.mBtnUpgradeHost = new System.Windows.Forms.Button();
            this.mBtnExit = new System.Windows.Forms.Button();
            this.mStatusStrip = new System.Windows.Forms.StatusStrip();
            this.mToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.mToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mRadioButtonUSB = new System.Windows.Forms.RadioButton();
            this.mRadioButtonUART = new System.Windows.Forms.RadioButton();
            this.mBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.label1 = new System.Windows.Forms.Label();
            this.mLabelImageInfo = new System.Windows.Forms.Label();
            this.mLabelEndTime = new System.Windows.Forms.Label();
            this.mLabelStartTime = new System.Windows.Forms.Label();
            this.mCheckBoxDownloadQuietImage = new System.Windows.Forms.CheckBox();
            this.mChecBoxLogProgress = new System.Windows.Forms.CheckBox();
            this.mTimerUpdateGUI = new System.Windows.Forms.Timer(this.components);
            this.mEditBoxRepeatCount = new System.Windows.Forms.TextBox();
            this.mEditBoxPassCount = new System.Windows.Forms.TextBox();
            this.mEditBoxFailCount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.mErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.mEditBoxFlashStatusAfter = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.mEditBoxFlashStatusBefore = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mEditBoxUpgradeHostSoftware
            // 
            this.mEditBoxUpgradeHostSoftware.Location = new System.Drawing.Point(115, 13);
            this.mEditBoxUpgradeHostSoftware.Name = "mEditBoxUpgradeHostSoftware";
            this.mEditBoxUpgradeHostSoftware.Size = new System.Drawing.Size(693, 20);
            this.mEditBoxUpgradeHostSoftware.TabIndex = 16;
            this.mEditBoxUpgradeHostSoftware.Leave += new System.EventHandler(this.mEditBoxUpgradeHostSoftware_Leave);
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
            // mBtnUpgradeHost
            // 
            this.mBtnUpgradeHost.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnUpgradeHost.Location = new System.Drawing.Point(350, 124);
            this.mBtnUpgradeHost.Name = "mBtnUpgradeHost";
            this.mBtnUpgradeHost.Size = new System.Drawing.Size(121, 24);
            this.mBtnUpgradeHost.TabIndex = 35;
            this.mBtnUpgradeHost.Text = "Upgrade Host ...";
            this.mBtnUpgradeHost.UseVisualStyleBackColor = true;
            this.mBtnUpgradeHost.Click += new System.EventHandler(this.mBtnUpgradeHost_Click);
            // 
            // mBtnExit
            // 
            this.mBtnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mBtnExit.Location = new System.Drawing.Point(711, 124);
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
            this.mStatusStrip.Location = new System.Drawing.Point(0, 157);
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
            // mRadioButtonUSB
            // 
            this.mRadioButtonUSB.AutoSize = true;
            this.mRadioButtonUSB.Location = new System.Drawing.Point(14, 124);
            this.mRadioButtonUSB.Name = "mRadioButtonUSB";
            this.mRadioButtonUSB.Size = new System.Drawing.Size(47, 17);
            this.mRadioButtonUSB.TabIndex = 39;
            this.mRadioButtonUSB.Text = "USB";
            this.mRadioButtonUSB.UseVisualStyleBackColor = true;
            this.mRadioButtonUSB.Visible = false;
            this.mRadioButtonUSB.CheckedChanged += new System.EventHandler(this.mRadioButtonUSB_CheckedChanged);
            // 
            // mRadioButtonUART
            // 
            this.mRadioButtonUART.AutoSize = true;
            this.mRadioButtonUART.Checked = true;
            this.mRadioButtonUART.Location = new System.Drawing.Point(67, 124);
            this.mRadioButtonUART.Name = "mRadioButtonUART";
            this.mRadioButtonUART.Size = new System.Drawing.Size(55, 17);
            this.mRadioButtonUART.TabIndex = 40;
            this.mRadioButtonUART.TabStop = true;
            this.mRadioButtonUART.Text = "UART";
            this.mRadioButtonUART.UseVisualStyleBackColor = true;
            this.mRadioButtonUART.Visible = false;
            this.mRadioButtonUART.CheckedChanged += new System.EventHandler(this.mRadioButtonUART_CheckedChanged);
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
            this.label1.Location = new System.Drawing.Point(112, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 41;
            this.label1.Text = "Image Size:";
            // 
            // mLabelImageInfo
            // 
            this.mLabelImageInfo.AutoSize = true;
            this.mLabelImageInfo.BackColor = System.Drawing.Color.Yellow;
            this.mLabelImageInfo.Location = new System.Drawing.Point(180, 43);
            this.mLabelImageInfo.Name = "mLabelImageInfo";
            this.mLabelImageInfo.Size = new System.Drawing.Size(35, 13);
            this.mLabelImageInfo.TabIndex = 42;
            this.mLabelImageInfo.Text = "label2";
            // 
            // mLabelEndTime
            // 
            this.mLabelEndTime.AutoSize = true;
            this.mLabelEndTime.Location = new System.Drawing.Point(9, 98);
            this.mLabelEndTime.Name = "mLabelEndTime";
            this.mLabelEndTime.Size = new System.Drawing.Size(55, 13);
            this.mLabelEndTime.TabIndex = 43;
            this.mLabelEndTime.Text = "End Time:";
            // 
            // mLabelStartTime
            // 
            this.mLabelStartTime.AutoSize = true;
            this.mLabelStartTime.Location = new System.Drawing.Point(9, 74);
            this.mLabelStartTime.Name = "mLabelStartTime";
            this.mLabelStartTime.Size = new System.Drawing.Size(58, 13);
            this.mLabelStartTime.TabIndex = 44;
            this.mLabelStartTime.Text = "Start Time:";
            // 
            // mCheckBoxDownloadQuietImage
            // 
            this.mCheckBoxDownloadQuietImage.AutoSize = true;
            this.mCheckBoxDownloadQuietImage.Location = new System.Drawing.Point(12, 44);
            this.mCheckBoxDownloadQuietImage.Name = "mCheckBoxDownloadQuietImage";
            this.mCheckBoxDownloadQuietImage.Size = new System.Drawing.Size(83, 17);
            this.mCheckBoxDownloadQuietImage.TabIndex = 45;
            this.mCheckBoxDownloadQuietImage.Text = "Quiet Image";
            this.mCheckBoxDownloadQuietImage.UseVisualStyleBackColor = true;
            this.mCheckBoxDownloadQuietImage.CheckedChanged += new System.EventHandler(this.mCheckBoxDownloadQuietImage_CheckedChanged);
            // 
            // mChecBoxLogProgress
            // 
            this.mChecBoxLogProgress.AutoSize = true;
            this.mChecBoxLogProgress.Location = new System.Drawing.Point(511, 98);
            this.mChecBoxLogProgress.Name = "mChecBoxLogProgress";
            this.mChecBoxLogProgress.Size = new System.Drawing.Size(88, 17);
            this.mChecBoxLogProgress.TabIndex = 46;
            this.mChecBoxLogProgress.Text = "Log Progress";
            this.mChecBoxLogProgress.UseVisualStyleBackColor = true;
            // 
            // mTimerUpdateGUI
            // 
            this.mTimerUpdateGUI.Enabled = true;
            this.mTimerUpdateGUI.Interval = 500;
            this.mTimerUpdateGUI.Tick += new System.EventHandler(this.mTimerUpdateGUI_Tick);
            // 
            // mEditBoxRepeatCount
            // 
            this.mEditBoxRepeatCount.Location = new System.Drawing.Point(605, 96);
            this.mEditBoxRepeatCount.Name = "mEditBoxRepeatCount";
            this.mEditBoxRepeatCount.Size = new System.Drawing.Size(73, 20);
            this.mEditBoxRepeatCount.TabIndex = 47;
            this.mEditBoxRepeatCount.Tag = "10";
            this.mEditBoxRepeatCount.Text = "1";
            this.mEditBoxRepeatCount.TextChanged += new System.EventHandler(this.mEditBoxRepeatCount_TextChanged);
            this.mEditBoxRepeatCount.Leave += new System.EventHandler(this.mEditBoxRepeatCount_Leave);
            // 
            // mEditBoxPassCount
            // 
            this.mEditBoxPassCount.Location = new System.Drawing.Point(691, 96);
            this.mEditBoxPassCount.Name = "mEditBoxPassCount";
            this.mEditBoxPassCount.ReadOnly = true;
            this.mEditBoxPassCount.Size = new System.Drawing.Size(59, 20);
            this.mEditBoxPassCount.TabIndex = 48;
            this.mEditBoxPassCount.Text = "0";
            // 
            // mEditBoxFailCount
            // 
            this.mEditBoxFailCount.Location = new System.Drawing.Point(759, 96);
            this.mEditBoxFailCount.Name = "mEditBoxFailCount";
            this.mEditBoxFailCount.ReadOnly = true;
            this.mEditBoxFailCount.Size = new System.Drawing.Size(49, 20);
            this.mEditBoxFailCount.TabIndex = 49;
            this.mEditBoxFailCount.Text = "0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(602, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 50;
            this.label2.Text = "Repeat Count:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(688, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 13);
            this.label3.TabIndex = 51;
            this.label3.Text = "PASS:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(756, 80);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 52;
            this.label4.Text = "FAIL:";
            // 
            // mErrorProvider
            // 
            this.mErrorProvider.ContainerControl = this;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(716, 36);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(32, 13);
            this.label5.TabIndex = 54;
            this.label5.Text = "After:";
            // 
            // mEditBoxFlashStatusAfter
            // 
            this.mEditBoxFlashStatusAfter.Location = new System.Drawing.Point(719, 52);
            this.mEditBoxFlashStatusAfter.Name = "mEditBoxFlashStatusAfter";
            this.mEditBoxFlashStatusAfter.ReadOnly = true;
            this.mEditBoxFlashStatusAfter.Size = new System.Drawing.Size(89, 20);
            this.mEditBoxFlashStatusAfter.TabIndex = 53;
            this.mEditBoxFlashStatusAfter.Text = "0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(602, 36);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(41, 13);
            this.label6.TabIndex = 56;
            this.label6.Text = "Before:";
            // 
            // mEditBoxFlashStatusBefore
            // 
            this.mEditBoxFlashStatusBefore.Location = new System.Drawing.Point(605, 52);
            this.mEditBoxFlashStatusBefore.Name = "mEditBoxFlashStatusBefore";
            this.mEditBoxFlashStatusBefore.ReadOnly = true;
            this.mEditBoxFlashStatusBefore.Size = new System.Drawing.Size(89, 20);
            this.mEditBoxFlashStatusBefore.TabIndex = 55;
            this.mEditBoxFlashStatusBefore.Text = "0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(508, 55);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(68, 13);
            this.label7.TabIndex = 57;
            this.label7.Text = "Flash Status:";
            // 
            // DlgHostFirmwareUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(820, 180);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.mEditBoxFlashStatusBefore);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.mEditBoxFlashStatusAfter);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mEditBoxFailCount);
            this.Controls.Add(this.mEditBoxPassCount);
            this.Controls.Add(this.mEditBoxRepeatCount);
            this.Controls.Add(this.mChecBoxLogProgress);
            this.Controls.Add(this.mCheckBoxDownloadQuietImage);
            this.Controls.Add(this.mLabelStartTime);
            this.Controls.Add(this.mLabelEndTime);
            this.Controls.Add(this.mLabelImageInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mRadioButtonUART);
            this.Controls.Add(this.mRadioButtonUSB);
            this.Controls.Add(this.mStatusStrip);
            this.Controls.Add(this.mBtnExit);
            this.Controls.Add(this.mBtnUpgradeHost);
            this.Controls.Add(this.mEditBoxUpgradeHostSoftware);
            this.Controls.Add(this.mBtnOpenFile);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgHostFirmwareUpgrade";
            this.ShowInTaskbar = false;
            this.Text = "Host Firmware Upgrade";
            this.Load += new System.EventHandler(this.DlgHostFirmwareUpgrade_Load);
            this.mStatusStrip.ResumeLayout(false);
            this.mStatusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox mEditBoxUpgradeHostSoftware;
        private System.Windows.Forms.Button mBtnOpenFile;
        private System.Windows.Forms.Button mBtnUpgradeHost;
        private System.Windows.Forms.Button mBtnExit;
        private System.Windows.Forms.StatusStrip mStatusStrip;
        private System.Windows.Forms.ToolStripProgressBar mToolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel mToolStripStatusLabel;
        private System.Windows.Forms.RadioButton mRadioButtonUSB;
        private System.Windows.Forms.RadioButton mRadioButtonUART;
        private System.ComponentModel.BackgroundWorker mBackgroundWorker;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label mLabelImageInfo;
        private System.Windows.Forms.Label mLabelEndTime;
        private System.Windows.Forms.Label mLabelStartTime;
        private System.Windows.Forms.CheckBox mCheckBoxDownloadQuietImage;
        private System.Windows.Forms.CheckBox mChecBoxLogProgress;
        private System.Windows.Forms.Timer mTimerUpdateGUI;
        private System.Windows.Forms.TextBox mEditBoxRepeatCount;
        private System.Windows.Forms.TextBox mEditBoxPassCount;
        private System.Windows.Forms.TextBox mEditBoxFailCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ErrorProvider mErrorProvider;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox mEditBoxFlashStatusBefore;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox mEditBoxFlashStatusAfter;
    }
}
