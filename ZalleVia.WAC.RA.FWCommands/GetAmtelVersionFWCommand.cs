/*
 * Passes the version command to the base Execute, filters the response, and exposes the remaining
 * response text as FWVersion before returning this instance.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    internal class GetAmtelVersionFWCommand : ZalleviaFWCommand
    {
        private const string Command = "version";

        internal GetAmtelVersionFWCommand()
        {
        }

        public string FWVersion { get; private set; }

        public override ZalleviaFWCommand Execute()
        {
            base.Execute(Command);
            FilterResponse();
            FWVersion = base._response;

            return this;
        }
    }
}
