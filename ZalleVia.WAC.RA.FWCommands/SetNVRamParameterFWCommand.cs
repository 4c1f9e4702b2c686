/*
 * Writes an NVRAM parameter as "nvramset 0x<number> <value>", with error detection left to the
 * base class ERR check.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class SetNVRamParameterFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string Command = @"nvramset";
        #endregion

        #region Private Member Variables
        private NVRamParameter _parameter;
        private string _value;
        #endregion

        #region Constructors
        internal SetNVRamParameterFWCommand()
        {
        }
        #endregion

        #region Public Properties
        public NVRamParameter parameter { get { return _parameter; } set { _parameter = value; } }
        public string SettingValue { get { return _value; } set { _value = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            // The enum's integer value is formatted in decimal after the literal "0x", so a value
            // of 16 is sent as "0x16". A null SettingValue formats as empty text.
            Execute(string.Format(@"{0} 0x{1} {2}", Command, (int)parameter,SettingValue));
            return this;
        }
        #endregion
    }
}
