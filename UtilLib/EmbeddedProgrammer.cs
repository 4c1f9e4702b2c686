/*
 * Writes a firmware image into a target device's flash, either over an SPI flash bus or by sending
 * programming commands over a serial link, and reports whether it worked. Start runs the whole job
 * synchronously through CommonCodeForFlashProgramming, which picks a path from the interface
 * chosen at construction. The serial paths erase an application region, then pass the image file's
 * bytes to ProgramBuffer (text commands) or ProgramBuffer_RAW (binary frames) for two address
 * ranges. Progress goes to the shared Util progress fields and to the BackgroundWorker, and Abort
 * stops a serial transfer between chunks through that worker's cancellation flag.
 */
using System;
using System.Threading;
using System.Collections;
using FTD2XX_NET;
using System.ComponentModel;
using System.Management;
using System.Timers;

namespace UtilLib
{
    public class EmbeddedProgrammer
    {
        /// <summary>
        /// Selects which branch of CommonCodeForFlashProgramming runs; a value with no matching
        /// case does nothing and returns ERROR.
        /// </summary>
        private EMBEDDED_PROGRAMMING_INTF mEmbeddedProgrammingIntf;
        private string mUpgradeEmbeddedSoftwareFileName = "";

        private BackgroundWorker mBackgroundWorker;
        private string mProgressMessage = "";
        /// <summary>
        /// When true, the serial paths erase and program the second image's regions, which start at
        /// 0x3000 and 0xE0000 instead of 0x2000 and 0x20000.
        /// </summary>
        private bool mImage2;
        private int mProgressPercentage;
        /// <summary>
        /// Set to PROGRAMMING_STARTED by Start and to PROGRAMMING_DONE only when
        /// CommonCodeForFlashProgramming reaches its end; other threads read it through
        /// ProgrammingStatus.
        /// </summary>
        private PROGRAMMING_STATUS mProgrammingStatus;
        /// <summary>
        /// Stays true because nothing in the class assigns it, so the SPI path always writes the
        /// flash's previous 0x8000 to 0xBFFF content back over the image.
        /// </summary>
        private bool mSkip_0x4000_to_0xBFFF = true;

        /// <summary>
        /// The worker is stored and later passed by ref to the SPI erase and program calls; the
        /// serial paths check it for null before reporting progress or reading cancellation.
        /// </summary>
        public EmbeddedProgrammer(EMBEDDED_PROGRAMMING_INTF aEmbeddedProgrammingIntf, string aUpgradeEmbeddedSoftwareFileName, bool aImage2, ref BackgroundWorker aBackgroundWorker)
        {
            mEmbeddedProgrammingIntf = aEmbeddedProgrammingIntf;
            mUpgradeEmbeddedSoftwareFileName = aUpgradeEmbeddedSoftwareFileName;
            mImage2 = aImage2;
            mBackgroundWorker = aBackgroundWorker;
        }

        /// <summary>
        /// Runs the whole programming job on the calling thread and returns only when it has
        /// finished, failed or been cancelled.
        /// </summary>
        public ERROR_CODE Start()
        {
            ERROR_CODE aResult = ERROR_CODE.ERROR;

            mProgrammingStatus = PROGRAMMING_STATUS.PROGRAMMING_STARTED;
            aResult = CommonCodeForFlashProgramming();
            return aResult;
        }

        /// <summary>
        /// Only requests cancellation, which ProgramBuffer and ProgramBuffer_RAW check before each
        /// chunk, so a chunk already being sent still completes; the result is always OK.
        /// </summary>
        public ERROR_CODE Abort()
        {
            ERROR_CODE aResult = ERROR_CODE.OK;
            mBackgroundWorker.CancelAsync();
            return aResult;
        }

        public PROGRAMMING_STATUS ProgrammingStatus()
        {
            return mProgrammingStatus;
        }

        /// <summary>
        /// Returns OK only if the chosen path succeeds. The early returns in the serial paths skip
        /// the final status update, so mProgrammingStatus stays PROGRAMMING_STARTED after those
        /// failures.
        /// </summary>
        private ERROR_CODE CommonCodeForFlashProgramming()
        {
            ERROR_CODE aResult = ERROR_CODE.ERROR;

            switch (mEmbeddedProgrammingIntf)
            {
                case EMBEDDED_PROGRAMMING_INTF.SPI:
                case EMBEDDED_PROGRAMMING_INTF.SPI_DIRECT:
                    {
                        ArrayList aBuffer = new ArrayList();
                        String aMessage;
                        // The read-back copy is named after the device serial number so that
                        // FileCompare can check it against the image file.
                        string aTempFilename = Util.mTempFolderPath + "\\" + Util.mCyclops.mSerialNo + "_temp_flash.bin";
                        ArrayList aDataFromFlash_0x8000_to_0x9FFF = new ArrayList();
                        ArrayList aDataFromFlash_0xA000_to_0xBFFF = new ArrayList();

                        // Sent on the second FTDI channel before the SPI flash is touched on the
                        // first; the matching "bbreset 0" below is sent on every SPI outcome.
                        Util.mCyclops.mFtdi_D.FTDI_Send("bbreset 1\r");
                        System.Threading.Thread.Sleep(100);

                        // read the flash to preserve SPI flash configuration parameter section 0x8000 - 0x9FFF
                        aResult = Util.mCyclops.mFtdi_B.SPI_ReadBlockOfMemoryFromFlash_Max64K(0x8000, 0x9FFF, ref aDataFromFlash_0x8000_to_0x9FFF);

                        // read the flash to preserve 0xA000 - 0xBFFF
                        if (aResult == ERROR_CODE.OK)
                        {
                            aResult = Util.mCyclops.mFtdi_B.SPI_ReadBlockOfMemoryFromFlash_Max64K(0xA000, 0xBFFF, ref aDataFromFlash_0xA000_to_0xBFFF);
                        }

                        // The flash is erased only when both ranges were read, so that they can be
                        // written back.
                        if (aResult == ERROR_CODE.OK)
                        {
                            aResult = Util.mCyclops.mFtdi_B.SPI_EraseFlash(ref mBackgroundWorker);
                        }
                        // Runs whether or not the reads and the erase succeeded, so the bus is
                        // released before the image is loaded or an error is reported.
                        Util.mCyclops.mFtdi_B.SPI_ReleaseBus();

                        if (aResult == ERROR_CODE.OK)
                        {
                            // Both preserved ranges are written back into this list at their own
                            // flash offsets, so the image must be at least 0xC000 bytes long or
                            // the indexed assignment throws.
                            Util.ReadBinaryFile(mUpgradeEmbeddedSoftwareFileName, ref aBuffer);

                            if (mSkip_0x4000_to_0xBFFF)
                            {
                                // skip the 0x8000 to 0xBFFF so that SPI flash Configuration paramters are not erased.
                                int aIndex = 0;
                                // Byte n of the saved block goes to index 0x8000 + n, so the 8 KiB
                                // read from 0x8000 to 0x9FFF lands back at the same addresses when
                                // the buffer is programmed.
                                foreach (byte aByte in aDataFromFlash_0x8000_to_0x9FFF)
                                {
                                    aBuffer[0x8000 + aIndex] = aByte;
                                    aIndex++;
                                }

                                // fill up the buffer with the oraigianl flash content to preserve
                                aIndex = 0;
                                foreach (byte aByte in aDataFromFlash_0xA000_to_0xBFFF)
                                {
                                    aBuffer[0xA000 + aIndex] = aByte;
                                    aIndex++;
                                }
                            }

                            aResult = Util.mCyclops.mFtdi_B.SPI_ProgramFlash(ref aBuffer, ref mBackgroundWorker, false);
                            Util.mCyclops.mFtdi_B.SPI_ReleaseBus();
                            if (aResult == ERROR_CODE.OK)
                            {
                                // program done now verify
                                Util.mCyclops.mFtdi_B.SPI_ReadFlash(ref aBuffer, aTempFilename, ref mBackgroundWorker);
                                Util.mCyclops.mFtdi_B.SPI_ReleaseBus();

                                // Success is decided only by comparing the read-back file with the
                                // image file, and the skip flag is passed to the comparison as
                                // well.
                                if (Util.FileCompare(aTempFilename, mUpgradeEmbeddedSoftwareFileName, mSkip_0x4000_to_0xBFFF))
                                {
                                    aMessage = "<INFO>Flash device is programmed successfully</INFO><EOF>";
                                    mProgressPercentage = 0;
                                    mProgressMessage = aMessage;
                                    aResult = ERROR_CODE.OK;
                                }
                                else
                                {
                                    aMessage = "<INFO>ERROR: Fail to verify programmed device</INFO><EOF>";
                                    mProgressMessage = aMessage;
                                    aResult = ERROR_CODE.ERROR;
                                }
                            }
                            else
                            {
                                aMessage = "<INFO>ERROR: Fail to program flash device</INFO><EOF>";
                                mProgressMessage = aMessage;
                                aResult = ERROR_CODE.ERROR;
                            }
                        }
                        else
                        {
                            aMessage = "<INFO>ERROR: Fail to erase flash device</INFO><EOF>";
                            mProgressMessage = aMessage;
                            aResult = ERROR_CODE.ERROR;
                        }

                        // This cleanup runs after every SPI outcome: it sends the release command,
                        // gives up the bus and resets the host, then waits 500 ms before
                        // returning.
                        Util.mCyclops.mFtdi_D.FTDI_Send("bbreset 0\r");

                        Util.mCyclops.mFtdi_B.SPI_ReleaseControlOfBus();

                        Util.mCyclops.HostReset();
                        System.Threading.Thread.Sleep(500);
                    }
                    break;
                case EMBEDDED_PROGRAMMING_INTF.BOOTLOADER_I2C:
                    {
                        Util.MessageBoxShow("ERROR: This mode is under development, please contact ZalleVia");
                    }
                    break;
                case EMBEDDED_PROGRAMMING_INTF.BOOTLOADER_UART:
                    {
                        Util.MessageBoxShow("ERROR: This mode is under development, please contact ZalleVia");
                    }
                    break;

                case EMBEDDED_PROGRAMMING_INTF.EMBEDDED_UART_RAW:
                    {
                        ArrayList aBuffer = new ArrayList();

                        // The whole image file becomes a list of bytes indexed by flash address,
                        // which ProgramBuffer_RAW reads at each region's offset.
                        Util.ReadBinaryFile(mUpgradeEmbeddedSoftwareFileName, ref aBuffer);

                        EmbeddedSerialStateMachine aEmbeddedSerialStateMachine = new EmbeddedSerialStateMachine();
                        BackgroundWorker aBackgroundWorkerNull = null;
                        ArrayList aEventResponse = new ArrayList();
                        ArrayList aErrorResponse = new ArrayList();
                        String aErase = "eraseapp 1";
                        if (mImage2)
                        {
                            aErase = "eraseapp 2";
                        }
                        ArrayList aEmptyResponse = new ArrayList();
                        // The erase gets only a 300 ms timeout here, and a non-OK result returns
                        // at once without programming anything.
                        aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, aErase, 300, ref aEventResponse, ref aErrorResponse, ref aEmptyResponse);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }
                        // A reply other than OK fails the upgrade before anything is programmed.
                        if ((String)aEventResponse[0] != "OK<EOF>")
                        {
                            aResult = ERROR_CODE.ERROR;
                            return aResult;
                        }

                        // Only the result code of this command is checked; its reply text is not
                        // examined before the binary frames are sent.
                        aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, "firmwareupgrade", 3000, ref aEventResponse, ref aErrorResponse, ref aEmptyResponse);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }

                        // Image 1 writes 0x2000 to 0x2FFF and 0x20000 to 0xDFFFF; image 2 writes
                        // 0x3000 to 0x3FFF and 0xE0000 to 0x19FFFF, so the second image's large
                        // region begins where the first one's ends.
                        int aOffset = 0x002000;
                        int aLength = 0x001000;
                        int aOffset2 = 0x020000;
                        int aLength2 = 0x0C0000;
                        if (mImage2)
                        {
                            aOffset = 0x003000;
                            aOffset2 = 0x0E0000;
                        }
                        // The small region is programmed before the large one, and a failure in
                        // the first one means the second is never sent.
                        aResult = ProgramBuffer_RAW(aBuffer, aOffset, aLength);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }
                        aResult = ProgramBuffer_RAW(aBuffer, aOffset2, aLength2);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }
                        mProgressPercentage = 0;
                    }
                    break;

                case EMBEDDED_PROGRAMMING_INTF.HOST_UART:
                case EMBEDDED_PROGRAMMING_INTF.EMBEDDED_UART:
                    {
                        ArrayList aBuffer = new ArrayList();

                        Util.ReadBinaryFile(mUpgradeEmbeddedSoftwareFileName, ref aBuffer);

                        EmbeddedSerialStateMachine aEmbeddedSerialStateMachine = new EmbeddedSerialStateMachine();
                        BackgroundWorker aBackgroundWorkerNull = null;
                        ArrayList aEventResponse = new ArrayList();
                        ArrayList aErrorResponse = new ArrayList();
                        ArrayList aEmptyResponse = new ArrayList();

                        // The status is reported before any command is sent, so the user sees a
                        // message while log_off and the erase are still running.
                        Util.mProgressPercentage = 0;
                        Util.mProgressMessage = "Please wait, programming will start now...";
                        if (mBackgroundWorker != null)
                        {
                            mBackgroundWorker.ReportProgress(Util.mProgressPercentage, "<INFO>" + Util.mProgressMessage + "</INFO><EOF>");
                        }

                        // The result of this first log_off is overwritten by the second one and
                        // does not affect the outcome.
                        aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, "log_off", 1000, ref aEventResponse, ref aErrorResponse, ref aEmptyResponse);
                        System.Threading.Thread.Sleep(200);
                        // The 200 ms wait and the purges discard whatever both UARTs received up
                        // to now, so that output from before log_off does not reach the replies
                        // read later.
                        Util.PurgeHostUart();
                        Util.PurgeEmbeddedUart();

                        // This second log_off must succeed for programming to go on.
                        aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, "log_off", 1000, ref aEventResponse, ref aErrorResponse, ref aEmptyResponse);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }

                        String aErase = "eraseapp 1";
                        if (mImage2)
                        {
                            aErase = "eraseapp 2";
                        }

                        Util.mProgressPercentage = 0;
                        Util.mProgressMessage = "Please wait, Application region is getting erased";
                        if (mBackgroundWorker != null)
                        {
                            mBackgroundWorker.ReportProgress(Util.mProgressPercentage, "<INFO>" + Util.mProgressMessage + "</INFO><EOF>");
                        }
                        // The erase is given 24 seconds, compared with 300 ms on the raw path.
                        aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, aErase, 24000, ref aEventResponse, ref aErrorResponse, ref aEmptyResponse);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }
                        String aTempResponse = "";
                        // The reply may come back in several lines, so they are joined and the
                        // framing markers, prompt and line breaks are removed before looking for
                        // OK anywhere in the text.
                        foreach (string aResponseLine in aEventResponse)
                        {
                            aTempResponse = aTempResponse + aResponseLine;
                        }

                        aTempResponse = aTempResponse.Replace("<EOF>", "");
                        aTempResponse = aTempResponse.Trim();
                        aTempResponse = aTempResponse.Replace("<ERSP>", "");
                        aTempResponse = aTempResponse.Replace("</ERSP>", "");
                        aTempResponse = aTempResponse.Replace("TEN:\\>", "");
                        aTempResponse = aTempResponse.Replace("\r", "");
                        aTempResponse = aTempResponse.Replace("\n", "");

                        // An erase reply without OK fails the upgrade, and the programming status
                        // stays unset as done.
                        if (aTempResponse.IndexOf("OK") == -1)
                        {
                            aResult = ERROR_CODE.ERROR;
                            return aResult;
                        }
                        // These are the same regions as on the raw path, but they are sent as text
                        // pgmapp commands through ProgramBuffer.
                        int aOffset = 0x002000;
                        int aLength = 0x001000;
                        int aOffset2 = 0x020000;
                        int aLength2 = 0x0C0000;
                        if (mImage2)
                        {
                            aOffset = 0x003000;
                            aOffset2 = 0x0E0000;
                        }
                        aResult = ProgramBuffer(aBuffer, aOffset, aLength);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }
                        aResult = ProgramBuffer(aBuffer, aOffset2, aLength2);
                        if (aResult != ERROR_CODE.OK)
                        {
                            return aResult;
                        }
                        mProgressPercentage = 0;
                    }
                    break;
                default:
                    break;
            }
            mProgrammingStatus = PROGRAMMING_STATUS.PROGRAMMING_DONE;
            return aResult;
        }

        /// <summary>
        /// Sends aLength bytes of aBuffer starting at aOffset as text commands of 256 bytes each.
        /// It retries a failed send once and stops on a reply without OK. Returns OK when every
        /// chunk was accepted or when the loop stopped because of cancellation.
        /// </summary>
        private ERROR_CODE ProgramBuffer(ArrayList aBuffer, int aOffset, int aLength)
        {
            ERROR_CODE aResult = ERROR_CODE.OK;
            EmbeddedSerialStateMachine aEmbeddedSerialStateMachine = new EmbeddedSerialStateMachine();
            BackgroundWorker aBackgroundWorkerNull = null;
            ArrayList aEventResponse = new ArrayList();
            ArrayList aErrorResponse = new ArrayList();
            ArrayList aRetResponse = new ArrayList();

            int aSizeInBytes = 256;
            // Any remainder smaller than 256 bytes is dropped, since the division truncates;
            // 0x1000 gives 16 chunks and 0xC0000 gives 3072.
            int aLoopCount = aLength / aSizeInBytes;
            System.UInt32 aAddress = 0;
            bool aAllFF = true;
            int aIndex = 0;
            for (aIndex = 0; aIndex < aLoopCount; aIndex++)
            {
                if (mBackgroundWorker != null)
                {
                    // A cancelled run stops with aResult still OK, so the final progress report
                    // below shows how far it got and the caller sees success.
                    if (mBackgroundWorker.CancellationPending)
                    {
                        break;
                    }
                }
                // For example, offset 0x20000 and chunk 3 give address 0x20300, which is both the
                // flash address and the index into aBuffer.
                aAddress = (uint)(aOffset + aIndex * aSizeInBytes);
                aAllFF = true;
                // A chunk whose bytes are all 0xFF sends nothing and reports no progress; the
                // region was erased just before by eraseapp.
                for (int j = 0; j < aSizeInBytes; j++)
                {
                    if ((Byte)aBuffer[(int)aAddress + j] != 0xFF)
                    {
                        aAllFF = false;
                        break;
                    }
                }

                if (aAllFF == true)
                {
                    ;
                }
                else
                {
                    Byte[] aBytes = new Byte[aSizeInBytes + 4];
                    int i;
                    for (i = 0; i < aSizeInBytes; i++)
                    {
                        aBytes[i] = (byte)aBuffer[(int)aAddress + i];
                    }
                    // The CRC covers only the 256 data bytes and is added after them with its most
                    // significant byte first, making 260 bytes in all.
                    System.UInt32 aCRC = Util.GenerateCRC32(ref aBytes, 0, aSizeInBytes);
                    aBytes[aSizeInBytes] = (byte)((aCRC >> 24) & 0xFF);
                    aBytes[aSizeInBytes + 1] = (byte)((aCRC >> 16) & 0xFF);
                    aBytes[aSizeInBytes + 2] = (byte)((aCRC >> 8) & 0xFF);
                    aBytes[aSizeInBytes + 3] = (byte)((aCRC >> 0) & 0xFF);

                    // The command is "pgmapp", then the address in hex, a space, and then all 260
                    // bytes as one run of hex text with any 0x prefix removed.
                    String aCommand = "";
                    aCommand = aCommand + "pgmapp ";
                    aCommand = aCommand + Util.GetHexaAsciiString(aAddress) + " ";
                    String aHexByte;
                    foreach (Byte x in aBytes)
                    {
                        aHexByte = Util.GetHexaAsciiString(x);
                        aHexByte = aHexByte.Replace("0x", "");
                        aCommand = aCommand + aHexByte;
                    }

                    {
                        int aRetry = 0;
                        // A chunk is tried at most twice; the loop only reaches aRetry == 2 when
                        // both attempts failed, and the method then returns ERROR at once.
                        for (aRetry = 0; aRetry < 2; aRetry++)
                        {
                            aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, aCommand, 2000, ref aEventResponse, ref aErrorResponse, ref aRetResponse);
                            if (aResult == ERROR_CODE.OK)
                            {
                                break;
                            }
                        }
                        if (aRetry == 2)
                        {
                            aResult = ERROR_CODE.ERROR;
                            return aResult;
                        }
                    }

                    {
                        String aTempResponse = "";
                        // A reply counts as accepted if it is exactly OK<EOF> or contains OK
                        // anywhere after its lines are joined and trimmed.
                        foreach (String aLine in aEventResponse)
                        {
                            aTempResponse = aTempResponse + aLine;
                        }
                        aTempResponse = aTempResponse.Trim();
                        if (aTempResponse != "OK<EOF>")
                        {
                            if (aTempResponse.IndexOf("OK") == -1)
                            {
                                aResult = ERROR_CODE.ERROR;
                                // This break leaves the chunk loop with ERROR, which also skips
                                // the final progress report.
                                break;
                            }
                        }
                    }

                    {
                        // Progress is reported only at 1 KiB address boundaries. For example,
                        // offset 0x20000 and chunk 1536 give address 0xE0000 and (1536 × 256 ×
                        // 100) / 0xC0000 = 50 percent.
                        if (((aAddress / (1024)) * 1024) == aAddress)
                        {
                            Util.mProgressMessage = "Address = " + Util.GetHexaAsciiString(aAddress);
                            Util.mProgressPercentage = (aIndex * aSizeInBytes) * 100 / aLength;
                            if (mBackgroundWorker != null)
                            {
                                mBackgroundWorker.ReportProgress(Util.mProgressPercentage, "<INFO>" + Util.mProgressPercentage + "% " + Util.mProgressMessage + "</INFO><EOF>");
                            }
                        }
                    }
                }
            }
            // After a full run aIndex equals the chunk count, so 3072 × 256 × 100 / 0xC0000 gives
            // 100 percent; the address shown is the last chunk's address.
            if (aResult == ERROR_CODE.OK)
            {
                {
                    Util.mProgressMessage = "Address = " + Util.GetHexaAsciiString(aAddress);
                    Util.mProgressPercentage = (aIndex * aSizeInBytes) * 100 / aLength;
                    if (mBackgroundWorker != null)
                    {
                        mBackgroundWorker.ReportProgress(Util.mProgressPercentage, "<INFO>" + Util.mProgressPercentage + "% " + Util.mProgressMessage + "</INFO><EOF>");
                    }
                }
            }
            return aResult;
        }

        /// <summary>
        /// Sends aLength bytes from aOffset as binary frames of 1024 data bytes, with no retry. It
        /// stops on the first send that fails or on cancellation, and returns the last send result.
        /// </summary>
        private ERROR_CODE ProgramBuffer_RAW(ArrayList aBuffer, int aOffset, int aLength)
        {
            ERROR_CODE aResult = ERROR_CODE.OK;
            EmbeddedSerialStateMachine aEmbeddedSerialStateMachine = new EmbeddedSerialStateMachine();
            BackgroundWorker aBackgroundWorkerNull = null;

            // Any remainder smaller than 1024 bytes is dropped; 0x1000 gives 4 frames and 0xC0000
            // gives 768.
            int aSizeInBytes = 1024;
            int aLoopCount = aLength / aSizeInBytes;
            System.UInt32 aAddress = 0;
            bool aAllFF = true;
            int aIndex = 0;
            for (aIndex = 0; aIndex < aLoopCount; aIndex++)
            {
                if (mBackgroundWorker != null)
                {
                    if (mBackgroundWorker.CancellationPending)
                    {
                        break;
                    }
                }
                aAddress = (uint)(aOffset + aIndex * aSizeInBytes);
                aAllFF = true;
                for (int j = 0; j < aSizeInBytes; j++)
                {
                    if ((Byte)aBuffer[(int)aAddress + j] != 0xFF)
                    {
                        aAllFF = false;
                        break;
                    }
                }

                if (aAllFF == true)
                {
                    ;
                }
                else
                {
                    // |-------------| - 4 Bytes destination address
                    // |-------------| - 1024 Bytes buffer
                    // |-------------| - 4 Bytes CRC32 Checksum
                    Byte[] aBytes = new Byte[4 + aSizeInBytes + 4];

                    // The address goes first with its most significant byte first, so 0x20400
                    // becomes 00 02 04 00.
                    aBytes[0] = (byte)((aAddress >> 24) & 0xFF);
                    aBytes[1] = (byte)((aAddress >> 16) & 0xFF);
                    aBytes[2] = (byte)((aAddress >> 8) & 0xFF);
                    aBytes[3] = (byte)((aAddress >> 0) & 0xFF);
                    int i;
                    for (i = 0; i < aSizeInBytes; i++)
                    {
                        aBytes[i + 4] = (byte)aBuffer[(int)aAddress + i];
                    }
                    // Unlike in ProgramBuffer, this CRC covers the 4 address bytes as well as the
                    // data, 1028 bytes in all, and the frame is 1032 bytes long.
                    System.UInt32 aCRC = Util.GenerateCRC32(ref aBytes, 0, aSizeInBytes + 4);
                    aBytes[4 + aSizeInBytes] = (byte)((aCRC >> 24) & 0xFF);
                    aBytes[4 + aSizeInBytes + 1] = (byte)((aCRC >> 16) & 0xFF);
                    aBytes[4 + aSizeInBytes + 2] = (byte)((aCRC >> 8) & 0xFF);
                    aBytes[4 + aSizeInBytes + 3] = (byte)((aCRC >> 0) & 0xFF);

                    ArrayList aEmptyResponse = new ArrayList();
                    // This overload sends the frame as raw bytes instead of a text command, and
                    // only its result code decides whether the next frame is sent.
                    aResult = aEmbeddedSerialStateMachine.SendCommandAndGetResponse(aBackgroundWorkerNull, aBytes, 3000, ref aEmptyResponse);
                    if (aResult != ERROR_CODE.OK)
                    {
                        break;
                    }

                    {
                        // Every frame that is sent is reported, but the percentage appears only as
                        // the worker's progress value and not in the message text.
                        Util.mProgressMessage = "Address = " + Util.GetHexaAsciiString(aAddress);
                        Util.mProgressPercentage = (aIndex * aSizeInBytes) * 100 / aLength;
                        if (mBackgroundWorker != null)
                        {
                            mBackgroundWorker.ReportProgress(Util.mProgressPercentage, "<INFO>" + Util.mProgressMessage + "</INFO><EOF>");
                        }
                    }
                }
            }
            // A cancelled run returns the result of the last frame sent, which is OK if that send
            // succeeded or if no frame was sent.
            return aResult;
        }
    }
}
