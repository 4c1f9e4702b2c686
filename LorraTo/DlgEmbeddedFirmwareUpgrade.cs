/*
 * A modal dialog that flashes a firmware .bin file to a target once or repeatedly and counts
 * passes and failures. Upgrade checks the typed path, saves it to the registry, starts the polling
 * timer and runs the background worker. DoWork builds one EmbeddedProgrammer from the interface,
 * file name and image flag chosen in the dialog, then calls Start once per iteration. While that
 * runs, the 500 ms timer copies Util.mProgressMessage, Util.mProgressPercentage and the counters
 * into the status strip, and RunWorkerCompleted resets the strip and colours the counters. The
 * class also builds raw erase and write commands of its own, sent through Util.TxRxCommandForNxp,
 * for a sector-erase-then-page-write path driven by ProgramImage.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using UtilLib;

namespace LorraTo
{
    public partial class DlgEmbeddedFirmwareUpgrade : Form
    {
        /// <summary>
        /// Set from the Image2 checkbox and handed to the EmbeddedProgrammer constructor; it starts
        /// false, and Load copies that into the checkbox.
        /// </summary>
        bool mImage2; 
        uint mTotalNoOfSector;
        uint mSectorStartAddress;
        uint mSectorEndAddress;
        uint mSectorNo ;
        uint mEraseAddress;
        uint mSectorAddress ;
        /// <summary>
        /// Picks the branch in CommoncodeProgram: ERASE clears the one sector at mEraseAddress,
        /// WRITE erases every sector in SectorNoList and then writes.
        /// </summary>
        WORK_TYPE mWorkType;
        string mUpgradeEmbeddedSoftwareFileName = "";
        int ProgrammingStatus = -1;
        /// <summary>
        /// True only while CommoncodeProgram is erasing sectors ahead of a write.
        /// </summary>
        bool Erase4Write;

        /// <summary>
        /// Flash regions as from/to address pairs; the second and third pairs and the two large
        /// ranges are the same regions that the App1 and App2 tables below split up.
        /// </summary>
        uint[] Gen2FlashLayout = {
                        0x00000000, 0x00001FFF,
                        0x00002000, 0x00002FFF,
                        0x00003000, 0x00003FFF,
                        0x00020000, 0x000DFFFF,
                        0x000E0000, 0x0019FFFF,
                     };


        /// <summary>
        /// From/to pairs handed to Util.FindAllSectorNeedToErase when ProgramImage gets image 0:
        /// one 4 KB block at 0x2000 and then twelve 64 KB blocks from 0x20000 to 0xDFFFF.
        /// </summary>
        uint[] App1EraseStartAddress = {
                                          //APP1 Flash Address range in format aFromAddress, aToAddress
                                        0x00002000, 0x00002FFF,
                                        
                                        //APP1 Flash Address range in format aFromAddress, aToAddress
                                        0x00020000, 0x0002FFFF,     
                                        0x00030000, 0x0003FFFF,     
                                        0x00040000, 0x0004FFFF,
                                        0x00050000, 0x0005FFFF,
                                        0x00060000, 0x0006FFFF,
                                        0x00070000, 0x0007FFFF,
                                        0x00080000, 0x0008FFFF,
                                        0x00090000, 0x0009FFFF,
                                        0x000A0000, 0x000AFFFF,
                                        0x000B0000, 0x000BFFFF,
                                        0x000C0000, 0x000CFFFF,
                                        0x000D0000, 0x000DFFFF,
                                        //App1 End
                                      };


        /// <summary>
        /// Same layout for image 1: the 4 KB block at 0x3000 and then twelve 64 KB blocks from
        /// 0xE0000 to 0x19FFFF.
        /// </summary>
        uint[] App2EraseStartAddress = {
                                          //APP2 Flash Address range in format aFromAddress, aToAddress
                                        0x00003000, 0x00003FFF,
                                        
                                        //APP2 Address
                                        0x000E0000, 0x000EFFFF,
                                        0x000F0000, 0x000FFFFF,      
                                        0x00100000, 0x0010FFFF,
                                        0x00110000, 0x0011FFFF,
                                        0x00120000, 0x0012FFFF,
                                        0x00130000, 0x0013FFFF,
                                        0x00140000, 0x0014FFFF,
                                        0x00150000, 0x0015FFFF,
                                        0x00160000, 0x0016FFFF,
                                        0x00170000, 0x0017FFFF,
                                        0x00180000, 0x0018FFFF,
                                        0x00190000, 0x0019FFFF,
                                        //App2 End
                                      };
        /// <summary>
        /// 0xC0000 is 786432 bytes, twelve 64 KB blocks; CommoncodeProgram stops advancing through
        /// the last start address once its running offset reaches this.
        /// </summary>
        uint MAXIMUM_APP2_REGION_SIZE = 0x000C0000;
        /// <summary>
        /// Chooses the start address list in CommoncodeProgram (0 or 1), kept in step with the
        /// Image2 checkbox; it is separate from the aImageNo argument that ProgramImage uses to
        /// choose the erase table.
        /// </summary>
        int ImageNo = 1;


        /// <summary>
        /// Sector size used both to turn erase ranges into sector numbers and to turn sector
        /// numbers back into addresses.
        /// </summary>
        UInt32 mSectorSize = 4096;
        UInt32 mFlashCapacity = 0x00200000;
        ArrayList SectorNoList = new ArrayList();
        /// <summary>
        /// Image of the whole 2 MB flash, indexed directly by flash address, so buffer offset and
        /// write address are the same number.
        /// </summary>
        Byte[] mFlashBuffer = new Byte[0x00200000];
       
        EMBEDDED_PROGRAMMING_INTF mEmbeddedProgrammingIntf;
        /// <summary>
        /// Iteration count for DoWork, written through the repeat count box's TextChanged helper
        /// with the limits 1 to 9999.
        /// </summary>
        int TotalNoOfIteration = 1;
        int PassCount = 0;
        int FailCount = 0;

        public DlgEmbeddedFirmwareUpgrade()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Starts a run: resets the counters, checks the path, and starts the timer just before the
        /// worker so progress is shown from the beginning.
        /// </summary>
        private void mBtnUpgradeEmbedded_Click(object sender, EventArgs e)
        {
            PassCount = 0;
            mEditBoxPassCount.BackColor = System.Drawing.Color.LightGray;
            FailCount = 0;
            mEditBoxFailCount.BackColor = System.Drawing.Color.LightGray;

            // Disabled for the whole run; it is enabled again only on the missing-file return
            // below and in RunWorkerCompleted, so RunWorkerAsync is never called while the worker
            // is busy.
            mBtnUpgradeEmbedded.Enabled = false;
            mUpgradeEmbeddedSoftwareFileName = mEditBoxUpgradeEmbeddedSoftware.Text;
            // Quotes are stripped so a path pasted as "C:\fw\app.bin", with its quotes, still
            // passes File.Exists.
            mUpgradeEmbeddedSoftwareFileName = mUpgradeEmbeddedSoftwareFileName.Replace("\"", "");
            if (!File.Exists(mUpgradeEmbeddedSoftwareFileName))
            {
                Util.MessageBoxShow("ERROR: Unable to open file " + mUpgradeEmbeddedSoftwareFileName);
                mBtnUpgradeEmbedded.Enabled = true;
                return;
            }
            // The saved path is where the Open File dialog starts the next time.
            Util.Save2Registry("EMBEDDED_FIRMWARE_UPGRADE_FILE_PATH", mUpgradeEmbeddedSoftwareFileName);

            mLabelStartTime.Text = "";
            mLabelEndTime.Text = "";
            mLabelStartTime.Text = "Start Time: " + Util.GetDateTimeInString(true);
            // Reset before the run; RunWorkerCompleted reads it.
            ProgrammingStatus = -1;

            mTimer.Start();

            // Returns at once; DoWork runs on a pool thread and the timer does the on-screen
            // updates.
            mBackgroundWorker.RunWorkerAsync();

        }


        /// <summary>
        /// Lets the user browse for the image, starting in the folder of the last saved path.
        /// </summary>
        private void mBtnOpenFile_Click(object sender, EventArgs e)
        {
            string aLastUsedPath = "";
            aLastUsedPath =  Util.LoadFromRegistry("EMBEDDED_FIRMWARE_UPGRADE_FILE_PATH", aLastUsedPath);

            string aDirName = "";
            string aFileName = "";
            // Splits the saved path into folder and file name; only the folder is used, as the
            // dialog's starting directory.
            Util.GetDirNameFileName(aLastUsedPath, ref aDirName, ref aFileName);

            string aFileNameTmp = Util.DoOpenFileDiallogAndGetFileName(aDirName, "bin file (*.bin)|*.bin|All  files (*.*)|*.*");
            // An empty result means the dialog was cancelled, and the current file name and label
            // are left as they were.
            if (aFileNameTmp == "")
            {
                return;
            }

            mUpgradeEmbeddedSoftwareFileName = aFileNameTmp;
            mEditBoxUpgradeEmbeddedSoftware.Text = mUpgradeEmbeddedSoftwareFileName;
            Util.Save2Registry("EMBEDDED_FIRMWARE_UPGRADE_FILE_PATH", mUpgradeEmbeddedSoftwareFileName);

            int aImageLength = Util.GetFileLength(mUpgradeEmbeddedSoftwareFileName);
            // For a 4096-byte file this shows "Image Length = 4096 bytes (0x00001000)".
            String aUserMessage = String.Format("Image Length = {0:d} bytes (0x{1:X08})", aImageLength, aImageLength);
            mLabelImageInfo.Text = aUserMessage;

        }

        /// <summary>
        /// Puts the controls in line with the fields before the dialog is shown.
        /// </summary>
        private void DlgEmbeddedFirmwareUpgrade_Load(object sender, EventArgs e)
        {
            // The designer creates the timer enabled; stopping it here keeps the tick from running
            // until Upgrade starts it.
            mTimer.Stop();
            mLabelImageInfo.Text = "";
            // mImage2 starts false, so this unchecks the box (the designer checks it) and fires
            // CheckedChanged, which sets ImageNo to 0.
            mCheckBoxImage2.Checked = mImage2;

            // Items go in enum declaration order, so the selected index and the enum value are
            // used as the same number in both directions.
            foreach(var x in Enum.GetNames(typeof(EMBEDDED_PROGRAMMING_INTF)))
            {
                mComboBoxProgrammingInterface.Items.Add(x);
            }
            // Moving from no selection to this index fires SelectedIndexChanged, which sets
            // whether the Image2 checkbox is visible.
            mComboBoxProgrammingInterface.SelectedIndex = (int)mEmbeddedProgrammingIntf;
        }

        private void mBtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void mBtnExit_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending; DoWork sees it between iterations, so a
            // Start call already running completes first.
            mBackgroundWorker.CancelAsync();
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shows a percentage and a text sent with ReportProgress; CommonCodeForWorkTypeErase sends
        /// 100 with the failing erase address, which then appears in the label as a decimal number.
        /// </summary>
        private void mBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            mToolStripProgressBar.Value = e.ProgressPercentage;
            mToolStripStatusLabel.Text = Convert.ToString(e.UserState);
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns, whether it finished all iterations or was
        /// cancelled.
        /// </summary>
        private void mBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mTimer.Stop();
            mToolStripProgressBar.Value = 0;
            mToolStripStatusLabel.Text = "";
            if (ProgrammingStatus == 0)
            {
                mLabelEndTime.Text = "End Time: " + Util.GetDateTimeInString(true);
            }
            else
            {
                mLabelEndTime.Text = "End Time: " + Util.GetDateTimeInString(true);
            }
            mBtnUpgradeEmbedded.Enabled = true;

            // Green or red is set only for a non-zero count; Upgrade sets both boxes back to light
            // grey at the start of each run.
            if (PassCount > 0)
            {
                mEditBoxPassCount.BackColor = System.Drawing.Color.Lime;
            }
            if (FailCount > 0)
            {
                mEditBoxFailCount.BackColor = System.Drawing.Color.Red;
            }

            mEditBoxPassCount.Text = PassCount.ToString();
            mEditBoxFailCount.Text = FailCount.ToString();
        }
        /// <summary>
        /// Checks a typed path when focus leaves the box; on failure the previous file name is
        /// kept, and quotes are not stripped here as they are in the Upgrade handler.
        /// </summary>
        private void mEditBoxUpgradeEmbeddedSoftware_Leave(object sender, EventArgs e)
        {
            String aFileName = mEditBoxUpgradeEmbeddedSoftware.Text;

            if (!File.Exists(aFileName))
            {
                Util.MessageBoxShow("ERROR: Specified file " + aFileName + "doesn't exist OR unable to access file");
                return;
            }
            mUpgradeEmbeddedSoftwareFileName = aFileName;
            
        }

        private void mBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;

            BackgroundWorker aBackGroundWorker = null;

            // One programmer instance is built and then started TotalNoOfIteration times, or until
            // Exit cancels the worker. The interface, file and image choice are read once, when
            // work begins.
            EmbeddedProgrammer aEmbeddedProgrammer = new EmbeddedProgrammer(mEmbeddedProgrammingIntf, mUpgradeEmbeddedSoftwareFileName, mImage2, ref aBackGroundWorker);
            for (int i = 0; i < TotalNoOfIteration && !mBackgroundWorker.CancellationPending; i++)
            {
                // Each Start call gives one result, so PassCount plus FailCount equals the number
                // of completed iterations.
                aErrorCode = aEmbeddedProgrammer.Start();
                if (aErrorCode == ERROR_CODE.OK)
                {
                    PassCount++;
                }
                else
                {
                    FailCount++;
                }

            }

        }

        private void mradioBtnBootLoaderI2C_CheckedChanged(object sender, EventArgs e)
        {
            mEmbeddedProgrammingIntf = EMBEDDED_PROGRAMMING_INTF.BOOTLOADER_I2C;

        }

        private void mRadioBtnBootLoaderUart_CheckedChanged(object sender, EventArgs e)
        {
            mEmbeddedProgrammingIntf = EMBEDDED_PROGRAMMING_INTF.BOOTLOADER_UART;

        }

        private void mRadioButtonUART_CheckedChanged(object sender, EventArgs e)
        {
            mEmbeddedProgrammingIntf = EMBEDDED_PROGRAMMING_INTF.HOST_UART;
        }

        private void mRadioButtonSpi_CheckedChanged(object sender, EventArgs e)
        {
            mEmbeddedProgrammingIntf = EMBEDDED_PROGRAMMING_INTF.SPI_DIRECT;
        }

        /// <summary>
        /// Every 500 ms while a run is going, the shared progress text and percentage are copied
        /// into the status strip, along with the counters that DoWork changes.
        /// </summary>
        private void mTimer_Tick(object sender, EventArgs e)
        {
            String aTmpString = Util.mProgressMessage;
            // The <EOF>, <INFO> and </INFO> tags are stripped so only the message text is shown.
            aTmpString = aTmpString.Replace("<EOF>", "");
            aTmpString = aTmpString.Replace("<INFO>", "");
            aTmpString = aTmpString.Replace("</INFO>", "");
           
            mToolStripStatusLabel.Text = Util.mProgressPercentage.ToString()+"% " + aTmpString;
            mToolStripProgressBar.Value = Util.mProgressPercentage;
            mEditBoxFailCount.Text = FailCount.ToString();
            mEditBoxPassCount.Text = PassCount.ToString();
        }

       


        /// <summary>
        /// The helper gets the bounds 1 and 9999 and TotalNoOfIteration by reference, so it is the
        /// only place the repeat count is set.
        /// </summary>
        private void mEditBoxRepeatCount_TextChanged(object sender, EventArgs e)
        {
            Util.CommonCodeForEditBoxTextChanged(ref mEditBoxRepeatCount, ref mErrorProvider, 1, 9999, ref TotalNoOfIteration);
        }

        private void mEditBoxRepeatCount_Leave(object sender, EventArgs e)
        {
            Util.CommonCodeForEditBoxLeave(ref mEditBoxRepeatCount, ref mErrorProvider, 1, 9999, ref TotalNoOfIteration, 1);
        }

    
    

        /// <summary>
        /// Fills SectorNoList from the App1 table for image 0 or the App2 table for any other
        /// value, then erases and writes through CommoncodeProgram.
        /// </summary>
        private void ProgramImage(int aImageNo)
        {
            // Cleared first so sectors from an earlier call are not erased again.
            SectorNoList.Clear();
            if (aImageNo == 0)
            {
                Util.FindAllSectorNeedToErase(ref App1EraseStartAddress, mSectorSize, ref SectorNoList);
            }
            else
            {
                Util.FindAllSectorNeedToErase(ref App2EraseStartAddress, mSectorSize, ref SectorNoList);
            }
            mWorkType = WORK_TYPE.WRITE;
            CommoncodeProgram();
        }
        /// <summary>
        /// Sends one erase command for the sector at aAddress and hands the target's reply back
        /// through aResultBuffer.
        /// </summary>
        private ERROR_CODE EraseFlash(UInt32 aAddress, UInt32 aImageBlock, ref Byte[] aResultBuffer)
        {
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;

            // Only 12 of the 16 bytes are filled: command type, image block and flash address,
            // each in a 4-byte slot starting with its low byte; the last four stay zero.
            Byte[] aCmdBuffer = new Byte[16];
            UInt32 aRetryCount = 10;
            UInt32 aCmdType = (UInt32)FLASH_OPERATION.OP_FLASH_ERASE;


            UInt32 aImageBlock1 = aImageBlock;

            UInt32 aOFFSETAddressInFlash = aAddress;

            int index = 0;
            aCmdBuffer[index++] = (Byte)(aCmdType & 0xFF);
            aCmdBuffer[index++] = (Byte)((aCmdType >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aCmdType >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aCmdType >> 23) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1 >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1 >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1 >> 23) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash >> 23) & 0xFF);

            Byte[] aRspBuffer = new Byte[1024];

            // Sends on the shared port with up to 10 retries; the returned code is this method's
            // result.
            aErrorCode = Util.TxRxCommandForNxp(Util.mNxpSerialPort, aRetryCount, ref aCmdBuffer, ref aRspBuffer);
            aResultBuffer = aRspBuffer;
            return aErrorCode;
        }

        /// <summary>
        /// Writes one 256-byte page at aAddress; aSourceBuffer must hold at least 256 bytes, since
        /// the copy below reads indexes 0 to 255.
        /// </summary>
        private ERROR_CODE WriteFlash(UInt32 aAddress, UInt32 aImageBlock, Byte[] aSourceBuffer, ref Byte[] aResultBuffer)
        {
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;

            // 16 header bytes (command, image block, address, data length 256) followed by the 256
            // data bytes.
            Byte[] aCmdBuffer = new Byte[256 + 16];
            UInt32 aRetryCount = 10;
            UInt32 aCmdType = (UInt32)FLASH_OPERATION.OP_FLASH_WRITE;

            UInt32 aImageBlock1 = aImageBlock;

            UInt32 aOFFSETAddressInFlash = aAddress;

            int index = 0;
            aCmdBuffer[index++] = (Byte)(aCmdType & 0xFF);
            aCmdBuffer[index++] = (Byte)((aCmdType >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aCmdType >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aCmdType >> 23) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1 >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1 >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aImageBlock1 >> 23) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aOFFSETAddressInFlash >> 23) & 0xFF);

            int aDataLength = 256;

            aCmdBuffer[index++] = (Byte)((aDataLength) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aDataLength >> 8) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aDataLength >> 16) & 0xFF);
            aCmdBuffer[index++] = (Byte)((aDataLength >> 23) & 0xFF);
            // The flag stays true only if every byte of the source is 0xFF.
            Boolean aEncounteredNonFFFFData = true;
            foreach(var x in aSourceBuffer)
            {
                if(x !=255)
                {
                    aEncounteredNonFFFFData = false;
                    break;
                }

            }
            // A page of only 0xFF is reported OK without being sent, because it matches what the
            // sector holds after the erase that comes first in CommoncodeProgram.
            if(aEncounteredNonFFFFData)
            {
                return ERROR_CODE.OK;
            }
            for (int i = 0; i < 256; i++)
            {   
                aCmdBuffer[index++] = aSourceBuffer[i];
            }

            Byte[] aRspBuffer = new Byte[1024];
            aErrorCode = Util.TxRxCommandForNxp(Util.mNxpSerialPort, aRetryCount, ref aCmdBuffer, ref aRspBuffer);
            aResultBuffer = aRspBuffer;
            Console.WriteLine("");
            // The reply is printed to the console as hex, two digits per byte, on a line of its
            // own.
            foreach (var x in aRspBuffer)
            {
                Console.Write( String.Format("{0:x02}", x));
            }
            Console.WriteLine("");
            return aErrorCode;
        }

        /// <summary>
        /// Erases one sector with image block 6; on failure it reports progress and shows a
        /// message, but gives no result back, so the caller moves on to the next sector.
        /// </summary>
        private void CommonCodeForWorkTypeErase(UInt32 aEraseAddress, ref Byte[] aResultBuffer)
        {
            ERROR_CODE aErrorCode = EraseFlash(aEraseAddress, 6, ref aResultBuffer);
            if (aErrorCode != ERROR_CODE.OK)
            {
                mBackgroundWorker.ReportProgress(100, aEraseAddress);
                Util.MessageBoxShow("ERROR: Unable to communicate with target, aborting current task");
            }
        }
       
        /// <summary>
        /// Runs the operation chosen by mWorkType; in WRITE mode every sector in SectorNoList is
        /// erased before any page is written.
        /// </summary>
        private void CommoncodeProgram()
        {
            // This flag is set here and left set when the method returns.
            Util.FlashDnLoadUpLoad = true;
            Byte[] aResultBuffer = null;
            ERROR_CODE aErrorCode = ERROR_CODE.ERROR;
            switch (mWorkType)
            {
                case WORK_TYPE.ERASE:
                    CommonCodeForWorkTypeErase(mEraseAddress, ref aResultBuffer);
                    break;
                case WORK_TYPE.WRITE:
                    try
                    {
                        UInt32 aStartAddress = 0; ;
                        UInt32 aEndAddress = 0;

                        Erase4Write = true;

                        foreach (UInt32 aSectorNo in SectorNoList)
                        {

                            // Turns a sector number back into its address range with the same
                            // 4096-byte sector size, and erases from the start address.
                            Util.GetStartAddressAndEndAddreesFromSectorNo(aSectorNo, mSectorSize, ref aStartAddress, ref aEndAddress);
                            CommonCodeForWorkTypeErase(aStartAddress, ref aResultBuffer);

                        }
                        Erase4Write = false;

                        Byte[] aDataBuffer = new Byte[4096];

                        uint[] aStartAddressList = null;

                        // Image 0 writes 4 KB at 0xC000 and 0xD000 and then a long run from
                        // 0x20000; image 1 writes 4 KB at 0xE000 and then a long run from 0x90000.
                        switch (ImageNo)
                        {
                            case 0:
                                aStartAddressList = new uint[] { 0x0000C000, 0x0000D000, 0x00020000 };
                                break;

                            case 1:
                                aStartAddressList = new uint[] { 0x0000E000, 0x00090000 };
                                break;
                        }
                        int aGlobalFlashBufferAddress = 0;



                        uint aRealAddress = 0;

                        Byte[] aProgramPayLoad = new Byte[256];

                        // Every start address but the last is written once as one 4 KB block. At
                        // the last one the offset grows by 4096 per pass and i is moved back so
                        // the same address comes round again, until the offset reaches 0xC0000.
                        // For image 1 this writes 0xE000 to 0xEFFF and then 192 blocks from
                        // 0x90000 to 0x14FFFF.
                        for (int i = 0; i < aStartAddressList.Length; i++)
                        {
                            aRealAddress = aStartAddressList[i];
                            for (int j = 0; j < 4096; j++)
                            {
                                // The buffer is read at the same address that is written, so
                                // mFlashBuffer must already hold the image at its flash locations.
                                aDataBuffer[j] = mFlashBuffer[aRealAddress + j + aGlobalFlashBufferAddress];
                            }

                            for (int j = 0; j < (aDataBuffer.Length / 256); j++)
                            {
                                for (int k = 0; k < 256; k++)
                                {
                                    aProgramPayLoad[k] = aDataBuffer[j * 256 + k];
                                }
                                // Cancellation is checked before each 256-byte page, so Exit stops
                                // a write within one page.
                                if(mBackgroundWorker.CancellationPending)
                                {
                                    return;
                                }

                                // For image 1, second block, page 3: 0x90000 + 768 + 4096 =
                                // 0x91300.
                                UInt32 aWriteAddress = (UInt32)(aRealAddress + (j * 256) + aGlobalFlashBufferAddress);

                                aErrorCode = WriteFlash(aWriteAddress, 6, aProgramPayLoad, ref aResultBuffer);
                                if (aErrorCode != ERROR_CODE.OK)
                                {
                                    Util.MessageBoxShow("ERROR: Unable to communicate with target, aborting current task");
                                    return;
                                }

                            }
                            // True only for the last start address, so the earlier addresses are
                            // always read with offset 0.
                            if (i > (aStartAddressList.Length - 2))
                            {
                                aGlobalFlashBufferAddress = aGlobalFlashBufferAddress + 4096;
                            }
                            if (aGlobalFlashBufferAddress >= MAXIMUM_APP2_REGION_SIZE)
                            {
                                i = aStartAddressList.Length; break;
                            }
                            // Moving i back cancels the loop's i++, so the last address repeats
                            // with the new offset.
                            if (i == (aStartAddressList.Length - 1)) { i--; }
                        }
                    }
                    catch (Exception e)
                    {
                        // The full text of any exception thrown while erasing or writing is shown
                        // in a message box, and the method then ends.
                        Util.MessageBoxShow(e.ToString());
                    }
                    break;

            }
        }

        /// <summary>
        /// Keeps two fields in step: mImage2, passed to the EmbeddedProgrammer, and ImageNo (0
        /// unchecked, 1 checked), used by CommoncodeProgram.
        /// </summary>
        private void mCheckBoxImage2_CheckedChanged(object sender, EventArgs e)
        {
            mImage2 = mCheckBoxImage2.Checked;
            if(!mImage2)
            {
                ImageNo = 0;
            }
            else
            {
                ImageNo=1;
            }
        }

        /// <summary>
        /// The index maps straight back to the enum because Load added the names in declaration
        /// order.
        /// </summary>
        private void mComboBoxProgrammingInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            mEmbeddedProgrammingIntf = (EMBEDDED_PROGRAMMING_INTF)mComboBoxProgrammingInterface.SelectedIndex;
            // The checkbox is shown only for EMBEDDED_UART, EMBEDDED_UART_RAW and HOST_UART; when
            // it is hidden, its last state is still passed to the programmer.
            mCheckBoxImage2.Visible = false;
            switch(mEmbeddedProgrammingIntf)
            {
                case EMBEDDED_PROGRAMMING_INTF.EMBEDDED_UART:
                case EMBEDDED_PROGRAMMING_INTF.EMBEDDED_UART_RAW:
                case EMBEDDED_PROGRAMMING_INTF.HOST_UART:
                    mCheckBoxImage2.Visible = true;
                    break;
            }
        }
    }



}
