/*
 * Sends eraseapp 1 and gives the firmware a longer window to answer, with error detection left to
 * the base class ERR check.
 */
using ZalleVia.WAC.RA.UsbPort;

namespace ZalleVia.WAC.RA.FWCommands
{
    class EraseFlashFWCommand : ZalleviaFWCommand
    {
        private const string Command = @"eraseapp 1";

        #region Constructors
        internal EraseFlashFWCommand()
        {
        }
        #endregion

        /// <summary>
        /// Erasing gets 30 seconds to reply instead of the 10 second base default.
        /// </summary>
        override public int ResponseTimeout
        {
            get
            {
                return 30000;
            }
        }

        public override ZalleviaFWCommand Execute()
        {
            Execute(Command);
            return this;
        }
    }
}
