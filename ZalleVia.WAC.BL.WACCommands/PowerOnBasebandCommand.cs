using System;
using System.Threading;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class PowerOnBasebandCommand : OperationalCommand<PowerOnBasebandCommand>
    {
        /// <summary>
        /// Writing "0" to PowerState turns the baseband on.
        /// </summary>
        protected override void OnExecute()
        {
            new SetNVRamParameterFWCommand()
            {
                parameter = NVRamParameter.PowerState,
                SettingValue = "0",
            }.Execute();

            //Must wait until the device repowers itself
            Thread.Sleep(3000);
        }

		protected override void UpdateStateBeforeExecution()
		{
            WacStateMachine.Instance.BasebandState = BasebandStates.InTransition;
		}

        protected override void UpdateStateAfterExecution()
        {
        }

        /// <summary>
        /// A failure leaves the baseband recorded as Off. A success leaves it InTransition, until the observer reads the power,
        /// because UpdateStateAfterExecution is empty.
        /// </summary>
        protected override void UpdateStateOnFailure(Exception ex)
        {
            WacStateMachine.Instance.BasebandState = BasebandStates.WiHDOff;
        }

        protected override void CheckStateBeforeExecution()
        { }
    }
}
