/*
 * Sends disconnect_device for one device id and fails with an ApplicationException that carries
 * the reply when the filtered reply is not OK.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class DisconnectDeviceFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"disconnect_device";
        #endregion

        #region Private Member Variables
        private int? _deviceId;
        #endregion

        #region Public Properties
        public int? DeviceId { get { return _deviceId; } set { _deviceId = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            // A null DeviceId falls back to 0, so the firmware always receives a number, for
            // example "disconnect_device 0".
            Execute(string.Format(@"{0} {1}", _command, DeviceId ?? 0));
            FilterResponse();
            if (_response != "OK")
                throw new System.ApplicationException(string.Format("{0} Failed\n RESPONSE: {1}",_command,_response));

            return this;
        }
        #endregion
    }
}
