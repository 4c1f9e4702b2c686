/*
 * Restores factory settings by running three commands in order: hardware NVRAM defaults, WVAN
 * defaults, then a baseband restart. An exception from any step skips the steps after it and
 * propagates.
 */
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class SetFactoryDefaultsCommand
        : CompoundCommand<SetFactoryDefaultsCommand>
    {
        public override SetFactoryDefaultsCommand Execute()
        {
            new SetNVRamDefaultsCommand
            {
                CommandType = EmbeddedFwType.Hardware
            }
            .Execute();

            new SetWvanDefaultsCommand()
                .Execute();

            new RestartBasebandCommand()
                .Execute();

            return this;
        }
    }
}
