using System;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class PowerOffBasebandCommand : OperationalCommand<PowerOffBasebandCommand>
    {
        /// <summary>
        /// Writing "1" to PowerOffBaseband turns the baseband off.
        /// </summary>
        protected override void OnExecute()
        {
            new SetNVRamParameterFWCommand()
            {
                parameter = NVRamParameter.PowerOffBaseband,
                SettingValue = "1",
            }.Execute();
        }

		protected override void UpdateStateBeforeExecution()
        {
            WacStateMachine.Instance.BasebandState = BasebandStates.PendingPowerChange;
        }

        protected override void UpdateStateAfterExecution()
        {
            WacStateMachine.Instance.BasebandState = BasebandStates.Off;
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {
            // A failure leaves the real power state unknown, so the state is Unknown rather than
            // On.
            WacStateMachine.Instance.BasebandState = BasebandStates.Unknown;
        }

        protected override void CheckStateBeforeExecution()
        { }
    }
}
