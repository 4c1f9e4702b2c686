/*
 * Connects the device, first switching the association when WacCache holds a selection that
 * differs from the device recorded as associated. A cancellation in either step is logged and
 * swallowed, so Execute still returns the instance. Any other exception propagates.
 */
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.RA.FWCommands;
using System;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class ConnectDeviceCompoundCommand : CompoundCommand<ConnectDeviceCompoundCommand>
    {
        public override ConnectDeviceCompoundCommand Execute()
        {
            try
            {
                // A null or empty selection skips the switch.
                if (!string.IsNullOrEmpty(WacCache.Instance.SelectedAssociation)
                    && WacCache.Instance.SelectedAssociation !=
                        WacCache.Instance.DeviceStatus.AssociatedDevice)
                {
                    new SwitchAssociationCommand()
                    .Execute();
                }

                new ConnectDeviceCommand().Execute();
            }
            catch (OperationCanceledException)
            {
                LogHelpers.LogVerbose("Connect Was Cancelled");
            }

            return this;
        }
    }
}
