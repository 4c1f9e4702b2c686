/*
 * Sends show_version and exposes the filtered reply as the firmware version. An I2C_ERROR reply
 * becomes null, so callers can treat null as no version read.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class GetBasebandVersionFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = "show_version";
        #endregion

        #region Private Member Variables
        private string _fwVersion;
        #endregion
        #region Public Properties
        public string FWVersion { get { return _fwVersion; } private set { _fwVersion = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            FilterResponse();
            FWVersion = _response;
            // Trim is still applied here even though FilterResponse has already removed newlines.
            if (FWVersion.Trim() == "I2C_ERROR")
                FWVersion = null;
           
            return this;
        }
        #endregion
    }
}
