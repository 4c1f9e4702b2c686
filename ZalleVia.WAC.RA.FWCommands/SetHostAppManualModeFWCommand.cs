/*
 * Sends set_manual_mode with no argument. Asking for Off throws NotSupportedException before
 * anything is sent, while null and On both send the same command.
 */
using ZalleVia.WAC.Common;
using System;

namespace ZalleVia.WAC.RA.FWCommands
{
    class SetHostAppManualModeFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"set_manual_mode";
        #endregion

        #region Private Member Variables
        private OnOff? _manualMode;
        #endregion

        #region Constructors
        internal SetHostAppManualModeFWCommand()
        {
        }
        #endregion

        #region Public Properties
        public OnOff? ManualMode { get { return _manualMode; } set { _manualMode = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            OnOff _mode = ManualMode ?? OnOff.On;
            // The check runs before Execute, so a rejected request never opens the port.
            if (ManualMode.HasValue == true && ManualMode == OnOff.Off)throw new NotSupportedException("FW has not implemented command option");
            
            Execute(_command);
            return this;
        }
        #endregion
    }
}
