/*
 * Sends one fixed firmware command string through the inherited Execute(string) and returns this
 * same instance, with a longer response wait than the base.
 */
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    /// <summary>
    /// Restores NVRAM defaults with 5 s more than the default timeout. CommandType does not change
    /// what is sent.
    /// </summary>
    class SetNVRamDefaultsFWCommand:ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"nvram_set_defaults";
        #endregion

        #region Private Member Variables
        private EmbeddedFwType? _commandType = null;
        #endregion

        #region Public Properties
        public EmbeddedFwType? CommandType
        {
            get
            {
                return _commandType;
            }
            set
            {
                _commandType = value;
            }
        }
        #endregion

        override public int ResponseTimeout
        {
            get
            {
                // Adds to whatever the base reports, so a base of 10000 yields 15000.
                return base.ResponseTimeout + 5000;
            }
        }

        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            // Returns this instance, typed as the base command, rather than a new object.
            return this;
        }
    }
}
