/*
 * Asks the firmware to rescan all sinks and throws an ApplicationException unless the filtered
 * reply is exactly OK.
 */
using System;

namespace ZalleVia.WAC.RA.FWCommands
{
    class ScanSinksFWCommand : ZalleviaFWCommand
    {
        /*
         * wvan_rescan - rescans all sinks
         */

        #region Constants
        private const string _command = @"wvan_rescan";

        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            FilterResponse();
            if (_response != "OK")
                throw new ApplicationException("Please try again");

            return this;
        }
        #endregion
    }
}
