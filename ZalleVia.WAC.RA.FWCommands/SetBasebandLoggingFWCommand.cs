/*
 * Sends nvram_update_val 5 with ParameterValue in place of the @value placeholder, and reports a
 * 15000 response timeout to the base class.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    internal class SetBasebandLoggingFWCommand : ZalleviaFWCommand
    {
        private const string _command = "nvram_update_val 5 @value";

        internal SetBasebandLoggingFWCommand()
        {
        }

        public string ParameterValue {get;set;}

        public override int ResponseTimeout
        {
            get
            {
                return 15000;
            }
        }

        public override ZalleviaFWCommand Execute()
        {
            // A null ParameterValue makes Replace remove the placeholder.
            base.Execute(_command.Replace("@value", this.ParameterValue));

            return this;
        }
    }
}
