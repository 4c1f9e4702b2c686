using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GetBasebandVersionCommand : NonOperationalCommand<GetBasebandVersionCommand>
    {
        public string FWVersion { get; private set; }

        public override GetBasebandVersionCommand Execute()
        {
            var getDeviceTypeFWCommand = new GetBasebandVersionFWCommand();
            getDeviceTypeFWCommand.Execute();

            FWVersion = getDeviceTypeFWCommand.FWVersion;

            return this;
        }
    }
}
