/*
 * Scans for wireless sinks and builds SinkList from the results. OnExecute clears the cached
 * associated device and starts a scan. It polls the scan status until it completes or the wait
 * runs out, then reads the sink list. The scan is allowed only from Disconnected and leaves the
 * state machine unchanged.
 */
using System;
using System.Collections.Generic;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.BL.Model;
using ZalleVia.WAC.BL.StateMachine;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class ScanSinkListCommand : OperationalCommand<ScanSinkListCommand>
    {
        #region IZalleViaOperationalCommand Members
        public List<SinkDeviceModel> SinkList { get; private set; }

        protected override void OnExecute()
        {
            WacCache.Instance.DeviceStatus.AssociatedDevice = null;

            new ScanSinksFWCommand().Execute();

            // Timing out does not throw; the sink list is read whatever the scan status.
            WaitForScanningToComplete(3000, 500);

            var getSinkListCommand = new GetSinkListFWCommand();
            getSinkListCommand.Execute();

            SinkList = new List<SinkDeviceModel>();

            getSinkListCommand.SinkResults.ForEach(
                sink =>
                {
                    // Only entries whose BEACON starts with "Y" and whose WVAN differs from the
                    // literal shown are kept. HR and LR become the channel fields.
                    if (sink.BEACON.StartsWith("Y") && sink.WVAN != "00:00:00:00:00:00:00")
                    {
                        SinkList.Add(
                            new SinkDeviceModel()
                            {
                                HRChannel = sink.HR,
                                LRChannel = sink.LR,
                                WVAN = sink.WVAN,
                            });
                    }
                });

        }

        private static void WaitForScanningToComplete(int timeout, int interval)
        {
            int totalTime = 0;
            var cmd = new GetScanSinksStatusFWCommand();
            // Sleeps before each poll, so with 3000 and 500 the status is read at most six times,
            // about 500 ms apart. A null IsComplete counts as not complete.
            do
            {
                System.Threading.Thread.Sleep(interval);

                totalTime += interval;

                cmd.Execute();
            } while (!cmd.IsComplete.GetValueOrDefault()
                && totalTime < timeout);
        }
        #endregion

        #region IWACDeviceCommand Members

        /// <summary>
        /// Scanning is allowed only from Disconnected; any other state throws.
        /// </summary>
        protected override void CheckStateBeforeExecution()
        {
            if (WacStateMachine.Instance.WACState != WACStates.Disconnected)
            {
                throw new ApplicationException("Must be disconnected to issue command");
            }
        }

        protected override void UpdateStateBeforeExecution()
        { }
        protected override void UpdateStateAfterExecution()
        { }
        protected override void UpdateStateOnFailure(Exception ex)
        { }
        #endregion
    }
}
