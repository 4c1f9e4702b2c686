/*
 * Associates the device with the WVAN selected in WacCache. Before sending, the sub-state becomes
 * NotAssociated and the cached associated device is cleared. Success sets Associated and copies
 * the selection into the cache; failure clears it again.
 */
using System;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class SwitchAssociationCommand : OperationalCommand<SwitchAssociationCommand>
    {
        protected override void OnExecute()
        {
            // The selection is read when the command runs, not when it is constructed.
            var cmd = new ChangeAssociationFWCommand
            {
                WVan = WacCache.Instance.SelectedAssociation
            };
            cmd.Execute();
        }

        #region IWACDeviceCommand Members

        protected override void CheckStateBeforeExecution()
        { }

        protected override void UpdateStateBeforeExecution()
        {
            WacStateMachine.Instance.WiHDOnSubState = WiHDOnSubStates.NotAssociated;
            WacCache.Instance.DeviceStatus.AssociatedDevice = null;
        }

        protected override void UpdateStateAfterExecution()
        {
            WacStateMachine.Instance.WiHDOnSubState = WiHDOnSubStates.Associated;
            // After this, ConnectDeviceCompoundCommand finds the selection matching and does not
            // switch again.
            WacCache.Instance.DeviceStatus.AssociatedDevice = WacCache.Instance.SelectedAssociation;
        }

        protected override void UpdateStateOnFailure(Exception ex)
        {
            WacStateMachine.Instance.WiHDOnSubState = WiHDOnSubStates.NotAssociated;
            WacCache.Instance.DeviceStatus.AssociatedDevice = null;
        }

        #endregion
    }
}
