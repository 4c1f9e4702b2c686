/*
 * Sends the firmware command that restores NVRAM defaults, passing the optional firmware type
 * through. No WAC state is checked or changed.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class SetNVRamDefaultsCommand : OperationalCommand<SetNVRamDefaultsCommand>
    {
        /// <summary>
        /// Nullable. The value, including null, goes unchanged to the firmware command.
        /// </summary>
        public EmbeddedFwType? CommandType { get; set; }

        protected override void OnExecute()
        {
            new SetNVRamDefaultsFWCommand { CommandType = CommandType }.Execute();
        }

        protected override void CheckStateBeforeExecution()
        {
        }

        protected override void UpdateStateBeforeExecution()
        {
        }

        protected override void UpdateStateAfterExecution()
        {            
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {            
        }

    }
}
