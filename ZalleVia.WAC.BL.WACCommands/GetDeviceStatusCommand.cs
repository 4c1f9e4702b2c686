/*
 * Gathers the status groups chosen in the StatusTypes flags, with one firmware query per requested
 * group in a fixed order: associated sink, baseband power, connection, then link quality. Each
 * query runs through Process with Policy.CancelOnException, and each requested group ORs its bit
 * into CheckedStatus. The call first throws if the USB port was removed. When StatusTypes is
 * exactly ALL and the static bDisplaySwitch is set, it returns before or between groups without
 * querying further.
 */
using System;
using ZalleVia.WAC.BL.Cache;
using ZalleVia.WAC.Common;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GetDeviceStatusCommand : NonOperationalCommand<GetDeviceStatusCommand>
    {
        /// <summary>
        /// Shared by all instances. While it is true, an ALL request stops at the next check.
        /// </summary>
        public static bool bDisplaySwitch = false;
        /// <summary>
        /// Never cleared by Execute, so a reused instance keeps bits from earlier calls.
        /// </summary>
        public int CheckedStatus = 0;
        public string AssociatedDevice { get; set; }
        public OnOff? BasebandOnOff { get; private set; }
        public bool? VideoConnected { get; private set; }
        public StatusType StatusTypes { get; set; }

        public int? VideoLinkQuality { get; private set; }

        public override GetDeviceStatusCommand Execute()
        {
            if(WacCache.Instance.UsbHasBeenRemoved)
            {
                throw new ApplicationException("Port has been removed");
            }
            // Returns with the values from any earlier call intact, because AssociatedDevice is
            // only reset after this check.
            if (StatusType.ALL ==StatusTypes &&
            	GetDeviceStatusCommand.bDisplaySwitch == true )
            {
                return this;
            }
            AssociatedDevice = null;
            if ((StatusTypes & StatusType.SinkAssociated) == StatusType.SinkAssociated)
            {
                // Empty rather than null marks the group as requested. It stays empty if the
                // action does not assign a value.
                AssociatedDevice = String.Empty;

                (new Action
                    (() => AssociatedDevice =
                         ((GetAssociatedDeviceFWCommand)
                          new GetAssociatedDeviceFWCommand()
                              .Execute()).AssociatedDevice)).Process
                    (Policy.CancelOnException);

                CheckedStatus = (CheckedStatus | (int)StatusType.SinkAssociated);
            }
            // The flag is re-read before each group, so setting it during an ALL request skips the
            // remaining queries.
            if (StatusType.ALL ==StatusTypes &&
            	GetDeviceStatusCommand.bDisplaySwitch == true )
            {
                return this;
            }
            if ((StatusTypes & StatusType.BasebandOnOff) == StatusType.BasebandOnOff)
            {
                new Action
                    (() => BasebandOnOff = ((GetBasebandOnOffFWCommand)
                                            new GetBasebandOnOffFWCommand
                                                ().Execute()).PowerOnOff).Process
                    (Policy.CancelOnException);
                CheckedStatus = (CheckedStatus | (int)StatusType.BasebandOnOff);
            }
            if (StatusType.ALL ==StatusTypes &&
            	GetDeviceStatusCommand.bDisplaySwitch == true )
            {
                return this;
            }
            if ((StatusTypes & StatusType.ConnectionStatus) == StatusType.ConnectionStatus)
            {
                new Action
                    (() => VideoConnected = ((GetConnectionStatusFWCommand)
                                             new GetConnectionStatusFWCommand
                                                 ().Execute()).IsConnected).
                    Process(Policy.CancelOnException);

                CheckedStatus = (CheckedStatus | (int)StatusType.ConnectionStatus);
            }
            if (StatusType.ALL ==StatusTypes &&
            	GetDeviceStatusCommand.bDisplaySwitch == true )
            {
                return this;
            }
            if ((StatusTypes & StatusType.VideoLinkQuality) == StatusType.VideoLinkQuality)
            {
                new Action
                    (() =>
                         {
                             var signalStrength = ((GetSignalStrengthFWCommand)
                                              new GetSignalStrengthFWCommand().
                                                  Execute()).VideoLinkQuality;
                             // Uses this call's VideoConnected when ConnectionStatus was
                             // requested, otherwise the instance's last value. Connected with
                             // strength 5 reports 20, not connected with 5 reports 5, and 40
                             // reports 40.
                             if (VideoConnected == true &&
                                 signalStrength <= 20)
                             {
                                 VideoLinkQuality = 20;
                             }
                             else
                                 VideoLinkQuality = signalStrength;
                         }).Process(Policy.CancelOnException);

                CheckedStatus = (CheckedStatus | (int)StatusType.VideoLinkQuality);
            }

            return this;
        }
    }
}
