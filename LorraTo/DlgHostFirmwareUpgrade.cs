/*
 * Lets the user pick a binary image and program it into a host device through an
 * Atmel91SambaWithStage1BootLoader, repeating the run a chosen number of times and counting passes
 * and failures. The upgrade click checks the path, builds a new programmer and starts the
 * background worker. DoWork loops over Program calls, and RunWorkerCompleted reports the last
 * result and re-enables the button. PassCount, FailCount, ProgrammingStatus and TotalNoOfIteration
 * are shared between the UI thread and the worker.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using UtilLib;

namespace LorraTo
{
    public partial class DlgHostFirmwareUpgrade : Form
    {
        String mHostId = "";
        /// <summary>
        /// Kept apart from the text box so that unchecking Quiet Image can put back the user's own
        /// path.
        /// </summary>
        String mUpgradeHostSoftwareFileName = "";
        int ProgressValue;
        /// <summary>
        /// Starts at -1 before any run. DoWork overwrites it on each iteration, so only the last
        /// iteration decides the completion message.
        /// </summary>
        int ProgrammingStatus = -1;
        bool mUsb;
        /// <summary>
        /// Only mUart is read here, and it decides whether the upgrade starts. Load checks the UART
        /// button, so it is true by default.
        /// </summary>
        bool mUart = true;
        /// <summary>
        /// When true, the path is not saved to the registry, so the fixed quiet image never
        /// replaces the remembered user path.
        /// </summary>
        bool mQuietImage = false;
        Atmel91SambaWithStage1BootLoader mHostProgrammer = null;
        /// <summary>
        /// Starts at 1 to match the repeat box's initial text. The Util edit-box helpers keep it
        /// within 1..9999.
        /// </summary>
        int TotalNoOfIteration = 1;
        int PassCount = 0;
        int FailCount = 0;

        public DlgHostFirmwareUpgrade()
        {
            InitializeComponent();
        }

        private void mRadioButtonUSB_CheckedChanged(object sender, EventArgs e)
        {
            mUsb = true;
            mUart = false;
        }

        private void mRadioButtonUART_CheckedChanged(object sender, EventArgs e)
        {
            mUsb = false;
            mUart = true;
        }

        private void mBtnUpgradeHost_Click(object sender, EventArgs e)
        {
            mUpgradeHostSoftwareFileName = mEditBoxUpgradeHostSoftware.Text;
            // Strips double quotes, so a path pasted in quotes still resolves in File.Exists.
            mUpgradeHostSoftwareFileName = mUpgradeHostSoftwareFileName.Replace("\"", "");
            if (File.Exists(mUpgradeHostSoftwareFileName) == false)
            {
                Util.MessageBoxShow("ERROR: Unable to open file " + mUpgradeHostSoftwareFileName);
                return;
            }
            if (mQuietImage == false)
            {
                Util.Save2Registry("HOST_FIRMWARE_UPGRADE_FILE_PATH", mUpgradeHostSoftwareFileName);
            }
            // A new programmer is built on every click and replaces the old one, so the GUI timer
            // then polls the new instance.
            mHostProgrammer = new Atmel91SambaWithStage1BootLoader(mUpgradeHostSoftwareFileName, mBackgroundWorker);
            mHostProgrammer.mLog2File = mChecBoxLogProgress.Checked;
            // The counters are reset on the UI thread before the worker starts. After that, the
            // worker only increments them.
            PassCount = 0;
            mEditBoxPassCount.BackColor = Color.LightGray;
            FailCount = 0;
            mEditBoxFailCount.BackColor = Color.LightGray;
            if (mUart == true)
            {
                mUpgradeHostSoftwareFileName = mEditBoxUpgradeHostSoftware.Text;
                mLabelStartTime.Text = "";
                mLabelEndTime.Text = "";
                mLabelStartTime.Text = "Start Time: " + Util.GetDateTimeInString(true);
                // Disabled so that a second click cannot call RunWorkerAsync while the worker is
                // busy, which would throw InvalidOperationException. RunWorkerCompleted enables it
                // again.
                mBtnUpgradeHost.Enabled = false;
                mBackgroundWorker.RunWorkerAsync();
            }
        }

        private void mBtnOpenFile_Click(object sender, EventArgs e)
        {
            String lLastUsedPath = "";

            // Reads the last saved full path, empty by default. Only its directory is kept, so the
            // file dialog opens in the last image's folder.
            lLastUsedPath = Util.LoadFromRegistry("HOST_FIRMWARE_UPGRADE_FILE_PATH", lLastUsedPath);

            String lDirName = "";
            String lFileName = "";
            Util.GetDirNameFileName(lLastUsedPath, ref lDirName, ref lFileName);
            String lFullFileName = Util.DoOpenFileDiallogAndGetFileName(lDirName, "bin file (*.bin)|*.bin|All  files (*.*)|*.*");
            // An empty string means the user cancelled the dialog.
            if (lFullFileName == "")
            {
                return;
            }
            mUpgradeHostSoftwareFileName = lFullFileName;
            mEditBoxUpgradeHostSoftware.Text = mUpgradeHostSoftwareFileName;
            Util.Save2Registry("HOST_FIRMWARE_UPGRADE_FILE_PATH", mUpgradeHostSoftwareFileName);
            int lLength = Util.GetFileLength(mUpgradeHostSoftwareFileName);
            // For example, 4096 bytes gives "Image Length = 4096 bytes (0x00001000)".
            String lString = String.Format("Image Length = {0:d} bytes (0x{1:X08})", lLength, lLength);
            mLabelImageInfo.Text = lString;
        }

        private void DlgHostFirmwareUpgrade_Load(object sender, EventArgs e)
        {
            // Checking UART here fires its CheckedChanged handler, which sets mUart to true before
            // any upgrade.
            mRadioButtonUART.Checked = true;
            mLabelImageInfo.Text = "";
        }

        private void mBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void mBtnExit_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a dialog that was opened modally.
            this.DialogResult = DialogResult.OK;

        }

        private void mTimer_Tick(object sender, EventArgs e)
        {
            ProgressValue++;
            if (ProgressValue >= 100)
            {
                ProgressValue = 0;
            }
            mToolStripProgressBar.Value = 100;
        }

        /// <summary>
        /// Runs on the worker thread. ProgressChanged does nothing, so the UI sees PassCount,
        /// FailCount and mHostProgrammer's progress fields only through the 500 ms GUI timer
        /// polling them.
        /// </summary>
        private void mBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The loop condition reads TotalNoOfIteration on every pass, so editing the repeat box
            // during a run changes how many iterations remain.
            for (int i = 0; i < TotalNoOfIteration; i++)
            {
                // A return of 0 counts as a pass, and any other value counts as a fail.
                ProgrammingStatus = mHostProgrammer.Program(false);
                if (ProgrammingStatus == 0)
                {
                    PassCount++;
                }
                else
                {
                    FailCount++;
                }
            }
        }

        private void mBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void mBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            String lString = "";
            // These are the fields the GUI timer copies onto the status strip on each tick.
            mHostProgrammer.mProgressPercentage = 100;
            mHostProgrammer.mProgressMessage = "";
            // Only the final iteration is reported here. For example, pass, pass, fail shows the
            // failure message even though PassCount is 2.
            if (ProgrammingStatus == 0)
            {
                mLabelEndTime.Text = "End Time: " + Util.GetDateTimeInString(true);
                lString = "Host device is programmed successfully";
            }
            else
            {
                mLabelEndTime.Text = "End Time: " + Util.GetDateTimeInString(true);
                lString = "ERROR: Host device programming is FAILED";
            }
            mToolStripProgressBar.Value = 0;
            mToolStripStatusLabel.Text = lString;
            mBtnUpgradeHost.Enabled = true;
            mEditBoxFailCount.Text = FailCount.ToString();
            mEditBoxPassCount.Text = PassCount.ToString();
            // A colour changes only when its count is nonzero. Otherwise the box stays LightGray
            // from the reset in the upgrade click.
            if (PassCount > 0)
            {
                mEditBoxPassCount.BackColor = Color.Lime;
            }
            if (FailCount > 0)
            {
                mEditBoxFailCount.BackColor = Color.Red;
            }
        }

        private void mEditBoxUpgradeHostSoftware_Leave(object sender, EventArgs e)
        {
            String lFileName = mEditBoxUpgradeHostSoftware.Text;
            // No quotes are stripped here. When the file is missing, the previous
            // mUpgradeHostSoftwareFileName is kept.
            if (File.Exists(lFileName) == false)
            {
                Util.MessageBoxShow("ERROR: Specified file " + lFileName + "doesn't exist OR unable to access file");
                return;
            }
            mUpgradeHostSoftwareFileName = lFileName;
        }

        private void mCheckBoxDownloadQuietImage_CheckedChanged(object sender, EventArgs e)
        {
            mQuietImage = mCheckBoxDownloadQuietImage.Checked;
            // Quiet mode swaps in the fixed SbAtHostQuietImage.bin from the application directory
            // and locks the box. Unchecking puts back mUpgradeHostSoftwareFileName, which holds
            // the last path from Open File, Leave or the upgrade click.
            if (mQuietImage == true)
            {
                mEditBoxUpgradeHostSoftware.ReadOnly = true;
                mEditBoxUpgradeHostSoftware.Text = Util.GetApplictionDirectory() + @"\SbAtHostQuietImage.bin";
                String lFileName = mEditBoxUpgradeHostSoftware.Text;
                int lLength = Util.GetFileLength(lFileName);
                String lString = String.Format("Image Length = {0:d} bytes (0x{1:X08})", lLength, lLength);
                mLabelImageInfo.Text = lString;
            }
            else
            {
                mEditBoxUpgradeHostSoftware.ReadOnly = false;
                mEditBoxUpgradeHostSoftware.Text = mUpgradeHostSoftwareFileName;
                String lFileName = mEditBoxUpgradeHostSoftware.Text;
                int lLength = Util.GetFileLength(lFileName);
                String lString = String.Format("Image Length = {0:d} bytes (0x{1:X08})", lLength, lLength);
                mLabelImageInfo.Text = lString;
            }
        }

        private void mTimerUpdateGUI_Tick(object sender, EventArgs e)
        {
            // The timer is enabled from construction and ticks before any upgrade has created
            // mHostProgrammer, so the null check is required.
            if (mHostProgrammer != null)
            {
                mToolStripProgressBar.Value = mHostProgrammer.mProgressPercentage;
                mToolStripStatusLabel.Text = mHostProgrammer.mProgressMessage;
                mEditBoxFailCount.Text = FailCount.ToString();
                mEditBoxPassCount.Text = PassCount.ToString();
                // Shows the programmer's two flash status register values as hex dword strings,
                // one labelled Before and one labelled After.
                mEditBoxFlashStatusBefore.Text = Util.GetHexaAsciiDWordString(mHostProgrammer.mFlashStatusRegister1);
                mEditBoxFlashStatusAfter.Text = Util.GetHexaAsciiDWordString(mHostProgrammer.mFlashStatusRegister2);
            }
        }

        private void mEditBoxRepeatCount_TextChanged(object sender, EventArgs e)
        {
            // Validates the box against the range 1..9999 through mErrorProvider and writes the
            // parsed value into TotalNoOfIteration.
            Util.CommonCodeForEditBoxTextChanged(ref mEditBoxRepeatCount, ref mErrorProvider, 1, 9999, ref TotalNoOfIteration);
        }

        private void mEditBoxRepeatCount_Leave(object sender, EventArgs e)
        {
            // Applies the same 1..9999 check when focus leaves the box, and passes 1 as an extra
            // argument.
            Util.CommonCodeForEditBoxLeave(ref mEditBoxRepeatCount, ref mErrorProvider, 1, 9999, ref TotalNoOfIteration, 1);
        }
    }
}
