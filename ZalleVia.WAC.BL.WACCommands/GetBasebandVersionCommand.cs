/*
 * Reads the baseband firmware version with a new firmware command on each Execute, stores it in
 * FWVersion and returns itself for chained reads.
 */
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GetBasebandVersionCommand : NonOperationalCommand<GetBasebandVersionCommand>
    {
        public string FWVersion { get; private set; }

        public override GetBasebandVersionCommand Execute()
        {
            var getBasebandVersionFWCommand = new GetBasebandVersionFWCommand();
            getBasebandVersionFWCommand.Execute();

            FWVersion = getBasebandVersionFWCommand.FWVersion;

            return this;
        }
    }
}
