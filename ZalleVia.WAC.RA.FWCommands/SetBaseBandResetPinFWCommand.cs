/*
 * Drives the baseband reset pin with bbreset 1 for Set or bbreset 0 otherwise, and requires an OK
 * reply. It then blocks the calling thread: 6 seconds after Release to let the baseband restart,
 * or half a second otherwise.
 */
using System;
using System.Threading;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    public class SetBasebandResetPinFWCommand: ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"bbreset";
        #endregion  
              
        #region Private Member Variables
        private ResetPin _resetPin;
        #endregion
#region Constructors
        public SetBasebandResetPinFWCommand()
        {
        }
        #endregion
        public ResetPin ResetPin
        {
            get { return _resetPin; }
            set { _resetPin = value; }
        }

        public override ZalleviaFWCommand Execute()
        {
            int resetValue = 0;
            // Only ResetPin.Set sends 1; Release and any other value send 0.
            if (this.ResetPin == ResetPin.Set) resetValue = 1;

            Execute(string.Format(@"{0} {1}",_command,resetValue), true, false);
            
            FilterResponse();
            if(_response != "OK")
                throw new ApplicationException(string.Format("{0} Failed: Response: {1}", _command, _response));

            if (this.ResetPin == ResetPin.Release)
            {
                LogHelpers.LogVerbose("Waiting for baseband to reset...");
                // The delay follows the OK check, so a failed command throws without waiting.
                Thread.Sleep(6000);
            }
            else
            {
                Thread.Sleep(500);
            }

            return this;
        }
    }
}
