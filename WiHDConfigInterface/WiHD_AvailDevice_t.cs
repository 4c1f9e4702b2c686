/*
 * Holds the MAC address string of one available device entry.
 */
namespace WiHDConfigInterface
{
    public class WiHD_AvailDevice_t
    {
        public string MacAddress { get { return mMacAddress; } set { mMacAddress = value; } }
        /// <summary>
        /// Empty by default, so MacAddress reads as empty until it is assigned.
        /// </summary>
        private string mMacAddress = "";
    }
}
