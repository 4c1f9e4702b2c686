/*
 * Restarts the baseband chip by driving its reset pin with two firmware commands, Set and then
 * Release. The state hooks are empty, so no WAC state is checked or changed around the restart.
 */
using System;
using ZalleVia.WAC.BL.WACCommands.NonOperational;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class RestartBasebandCommand : OperationalCommand<RestartBasebandCommand>
    {
        protected override void OnExecute()
        {
            // Set must come before Release so the chip is held in reset and then released
            // to restart.
            new SetBasebandResetPinFWCommand { ResetPin = ResetPin.Set}.Execute();
            // No wait is added between the two commands, so the chip is held in reset only as long
            // as the Set command takes to finish.
            new SetBasebandResetPinFWCommand { ResetPin = ResetPin.Release }.Execute();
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
