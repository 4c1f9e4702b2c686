/*
 * Reads nvram entry 0x67 and turns the raw reply into an On/Off state.
 */
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    class GetBasebandOnOffFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string  _command = @"nvramget 0x67";
        #endregion

        #region Private Member Variables
        private OnOff? _powerOnOff;
        #endregion

        #region Constructors
        internal GetBasebandOnOffFWCommand()
        {
        }
        #endregion

        #region Public Properties
        public OnOff? PowerOnOff { get { return _powerOnOff; } private set { _powerOnOff = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);

            // The test runs on the unfiltered reply and matches "0x01" anywhere in it, which means
            // Off. Every other reply, including an empty one, is reported as On.
            if (_response.Contains("0x01")) PowerOnOff = OnOff.Off;
            else PowerOnOff = OnOff.On;

            return this;
        }
        #endregion
    }
}
