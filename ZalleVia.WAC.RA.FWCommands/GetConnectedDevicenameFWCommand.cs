/*
 * Passes dump_devname to the base Execute, filters the response, cuts it at the first "0a", and
 * decodes the remaining text as hex digit pairs into characters appended to ConnectedDevice.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    internal class GetConnectedDevicenameFWCommand : ZalleviaFWCommand
    {
        private string _commandName = "dump_devname";

        public string ConnectedDevice { get; private set; }

        public override ZalleviaFWCommand Execute()
        {
            base.Execute(_commandName);
            base.FilterResponse();

            // IndexOf returns -1 when "0a" is absent, and Remove then throws
            // ArgumentOutOfRangeException.
            int terminatingindex = base._response.IndexOf("0a"); //0a is carriage return
            base._response = base._response.Remove(terminatingindex, base._response.Length - terminatingindex);
            int value;
            char ascii = '0';

            for (int index = 0; index < base._response.Length; index++)
            {
                // Digit characters keep their char code, whose low four bits already equal the
                // digit ('3' is 0x33), while lowercase a to f become 10 to 15.
                value = base._response[index];
                if ((value >= 'a') && (value <= 'f'))
                    value = value - 'a' + 10;

                // Even positions give the high nibble and odd positions the low nibble, so "41"
                // yields 0x40 | 0x01, which is 'A'.
                if ((index & 1) == 0)
                {
                    ascii = (char)((value & 0x0f) << 4);
                }
                else
                {
                    ascii |= (char)(value & 0x0f);
                    this.ConnectedDevice += ascii;
                    ascii = '0';
                }
            }

            return this;
        }
    }
}
