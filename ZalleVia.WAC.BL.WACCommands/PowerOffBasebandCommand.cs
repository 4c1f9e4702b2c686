using System;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class PowerOffBasebandCommand : OperationalCommand<PowerOffBasebandCommand>
    {
        /// <summary>
        /// Writing "1" to PowerState turns the baseband off.
        /// </summary>
        protected override void OnExecute()
        {
            new SetNVRamParameterFWCommand()
            {
                parameter = NVRamParameter.PowerState,
                SettingValue = "1",
            }.Execute();
        }

		protected override void UpdateStateBeforeExecution()
        {
            WacStateMachine.Instance.BasebandState = BasebandStates.InTransition;
        }

        protected override void UpdateStateAfterExecution()
        {
            WacStateMachine.Instance.BasebandState = BasebandStates.WiHDOff;
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {
            // A failure leaves the real power state unknown, so the state is InTransition rather than
            // On.
            WacStateMachine.Instance.BasebandState = BasebandStates.InTransition;
        }

        protected override void CheckStateBeforeExecution()
        { }
    }
}
