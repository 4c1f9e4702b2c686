/*
 * Base class for flash writes. Subclasses supply the command name, flash start address and command
 * format, and this class computes a CRC32 and hex text for a slice of the buffer. It sends the
 * result with up to three attempts and throws once all of them fail. The parameterless Execute is
 * blocked, so callers must use the buffer overload.
 */
using System;
using ZalleVia.WAC.RA.UsbPort;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    abstract class ProgramFlashFWCommand : ZalleviaFWCommand
    {
        protected abstract string CommandName { get; }
        protected abstract int FlashStartAddress { get; }
        protected abstract string GetCommandToSend(uint crc, string hexBuffer, string hexOffset);

        #region Constructors
        internal ProgramFlashFWCommand()
        {
        }
        #endregion

        /// <summary>
        /// Each attempt waits up to 5 seconds for a reply.
        /// </summary>
        override public int ResponseTimeout
        {
            get
            {
                return 5000;
            }
        }

    
        /// <summary>
        /// Works on buffer[bufferOffset .. bufferOffset+size). The target address is
        /// FlashStartAddress + bufferOffset + flashOffset, written as uppercase hex without a
        /// prefix. For example, 0 + 256 + 4096 = 4352 gives "1100".
        /// </summary>
        public ProgramFlashFWCommand Execute(ref byte[] buffer, int flashOffset, int bufferOffset, int size)
        {
            uint crc = new Crc32().ComputeChecksum(buffer, bufferOffset, size);

            string hexBuffer = StringHelpers.GetHexString(buffer, bufferOffset, size);
            string hexOffset = (FlashStartAddress + bufferOffset + flashOffset).ToString("X");

            string commandToSend = GetCommandToSend(crc, hexBuffer, hexOffset);

            _response = string.Empty;
            int retryCount = 0;
            bool succeeded = false;
            string lastException = string.Empty;
            // The condition allows retryCount 0, 1 and 2, so at most three attempts; the break
            // ends the loop on the first success.
            while (succeeded == false && retryCount <= 2)
            {
                try
                {
                    Execute(commandToSend);
                    succeeded = true;
                    break;
                }
                catch (Exception e)
                {
                    // retryCount here is the zero-based index of the attempt that just failed.
                    LogHelpers.LogWarning(string.Format("Could not write flash, will retry {0} time(s). Details: {1}", retryCount, StringHelpers.GetMessage(e)));
                    lastException = StringHelpers.GetMessage(e);
                    LogHelpers.LogWarning(string.Format("{0} 0x{1} {2} {3}", CommandName, hexOffset, _response, e.Message));
                }
                finally
                {
                    retryCount++;
                }
            }

            if (succeeded == false)
            {
                string unableToWriteToFlashMessage = string.Format("Could not write to flash: {0} {1} {2} 0x{3}", _response, lastException, CommandName, hexOffset);
                LogHelpers.LogError(unableToWriteToFlashMessage);
                // The message carries the last reply, the last exception text and the target
                // address for diagnosis.
                throw new ApplicationException(unableToWriteToFlashMessage);
            }
            return this;
        }
        public override ZalleviaFWCommand Execute()
        {
            throw new NotSupportedException();
        }
    }
}
