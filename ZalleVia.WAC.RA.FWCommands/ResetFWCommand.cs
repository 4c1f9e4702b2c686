/*
 * Resets the device by sending usb_reset when the host application is running or reset in the
 * bootloader. It sends without reading a reply and closes the port afterwards.
 */
using System;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    class ResetFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _commandFromHostApp = @"usb_reset";
        private const string _commandFromBootLoader = @"reset";
        #endregion

        #region Private Member Variables
        private HostMode? _currentHostMode;
        #endregion

        #region Public Properties
        public HostMode? CurrentHostMode { get { return _currentHostMode; } set { _currentHostMode = value; } }
        #endregion

        #region Constructors
        internal ResetFWCommand()
        {
        }
        #endregion

        protected override bool NoTimeToClose { get { return false; } }

        public override ZalleviaFWCommand Execute()
        {

            // With getresponse false, the base class uses SendCommandAndClose, so no reply is read
            // and no ERR check runs.
            Execute(GetCommand(), false, true);

            return this;
        }

        private string GetCommand()
        {
            // A null or other HostMode throws ArgumentException before anything reaches the port.
            if (CurrentHostMode == HostMode.HostApplication) return _commandFromHostApp;
            else if (CurrentHostMode == HostMode.BootLoader) return _commandFromBootLoader;

            throw new ArgumentException("HostMode does not have a valid value or is not specified"); 
        
        }
    }
}
