using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    /// <summary>
    /// This command is used to put the Baseband in manual mode.
    /// </summary>
    internal class SetBasebandManualModeFWCommand : ZalleviaFWCommand
    {
        private const string _command = "nvram_update_flag 0 @value";

        internal SetBasebandManualModeFWCommand()
        {
        }

        /// <summary>
        /// The NVRAM flag update is given 15 seconds to reply.
        /// </summary>
        public override int ResponseTimeout
        {
            get
            {
                return 15000;
            }
        }

        /// <summary>
        /// Gets or sets a value to put the baseband in manul mode
        /// </summary>
        public OnOff? ManualMode { get; set; }

        /// <summary>
        /// Executes the firmware command.
        /// </summary>
        /// <returns></returns>
        public override ZalleviaFWCommand Execute()
        {
            // When ManualMode is unset, On is sent. The number sent is the enum's integer value.
            int manualModeValue = (int)(ManualMode ?? OnOff.On);

            base.Execute(_command.Replace("@value", manualModeValue.ToString()));
            return this;
        }
    }
}
