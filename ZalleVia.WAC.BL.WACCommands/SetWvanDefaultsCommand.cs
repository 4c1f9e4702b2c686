/*
 * Sends a single firmware command that restores WVAN defaults, after a check on the WAC state; the
 * three update hooks are empty, so neither success nor failure changes the WAC state.
 */
using System;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    /// <summary>
    /// Resets WVAN settings; like connect, it is only accepted while the WAC state is Disconnected.
    /// </summary>
    internal class SetWvanDefaultsCommand : OperationalCommand<SetWvanDefaultsCommand>
    {
        protected override void OnExecute()
        {
            new SetWvanDefaultsFWCommand().Execute();
        }

        protected override void CheckStateBeforeExecution()
        {
            if (WacStateMachine.Instance.WACState != WACStates.Disconnected) 
            {
                throw new ApplicationException("Must be disconnected to issue command");
            }
        }

        /// <summary>
        /// Unlike connect, no Connecting or Connected state is set here, so the state stays
        /// Disconnected.
        /// </summary>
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
