using System.Text.RegularExpressions;

namespace ZalleVia.WAC.RA.FWCommands
{
    /// <summary>
    /// This command is used to get the device to which the BBIC is associated with at any point in time.
    /// </summary>
    internal class GetAssociatedDeviceFWCommand : ZalleviaFWCommand
    {
        private const string _command = "dev_table_dump 2";

        /// <summary>
        /// Gets the mac address of the device to which the Baseband chip is connected to.
        /// </summary>
        public string AssociatedDevice { get; private set; }

        /// <summary>
        /// Executes the firmware command and sets the required properties(if any).
        /// </summary>
        /// <returns></returns>
        public override ZalleviaFWCommand Execute()
        {
            try
            {
                base.Execute(_command);

                // An I2C_ERROR reply means the chip could not be read, so no associated device is
                // reported.
                if (_response.Trim() == "I2C_ERROR")
                {
                    AssociatedDevice = null;
                }
                else
                {
                    // Keeps the text between the first parenthesis and the next closing one on
                    // each line, e.g. "dev (00:11:22:33:44:55) x\n" becomes "00:11:22:33:44:55".
                    AssociatedDevice = Regex.Replace(_response, @"[^\(]*.(?<deviceID>[^\)]*).*\n", @"${deviceID}");
                }
            }
            catch
            {
                // Clears any earlier result before rethrowing so a failed call never leaves a
                // stale device.
                AssociatedDevice = null;
                throw;
            }

            return this;
        }
    }
}
