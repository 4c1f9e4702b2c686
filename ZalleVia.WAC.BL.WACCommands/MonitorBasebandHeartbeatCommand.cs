/*
 * Switches baseband heartbeat monitoring on or off by writing the MonitorHeartbeat NVRAM
 * parameter, running as an operational command under the device-wide lock.
 */
using System;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class MonitorBasebandHeartbeatCommand : OperationalCommand<MonitorBasebandHeartbeatCommand>
    {
        public OnOff HeartbeatMonitoringOnOff { get; set; }

        protected override void OnExecute()
        {
            // The OnOff value is sent as its integer value in text form.
            new SetNVRamParameterFWCommand()
            {
                parameter = NVRamParameter.MonitorHeartbeat,
                SettingValue = ((int)HeartbeatMonitoringOnOff).ToString(),
            }.Execute();
        }

        /// <summary>
        /// The four hooks are empty, so the command runs in any WAC state and leaves the recorded
        /// state unchanged, even on failure.
        /// </summary>
        protected override void CheckStateBeforeExecution()
        { }
        protected override void UpdateStateBeforeExecution()
        { }
        protected override void UpdateStateAfterExecution()
        { }
        protected override void UpdateStateOnFailure(Exception ex)
        { }
    }
}
