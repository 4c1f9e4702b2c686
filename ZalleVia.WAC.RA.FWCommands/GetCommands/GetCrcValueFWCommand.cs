/*
 * Builds a flashcrc command from Offset and BlockSize, passes it to the base Execute, and takes
 * CRCValue from the fourth space-separated token of the response.
 */
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands.GetCommands
{
    /// <summary>
    /// This command is used to get the CRC value of a block of the flash.
    /// </summary>
    public class GetCrcValueFWCommand : ZalleviaFWCommand
    {
        private const string _command = "flashcrc";

        public EmbeddedFwType EmbeddedFwType { get; set; }

        public string Offset { get; set; }

        public string BlockSize { get; set; }

        public string CRCValue { get; set; }

        public override ZalleviaFWCommand Execute()
        {
            string command = string.Format("{0} {1} {2}", _command, this.Offset, this.BlockSize);
            base.Execute(command);

            this.CRCValue = GetCRC(base._response);

            return this;
        }

        private string GetCRC(string response)
        {
            // Splitting on single spaces means runs of spaces produce empty tokens that shift the
            // index, and fewer than four tokens makes the index throw IndexOutOfRangeException.
            string[] splits = response.Split(' ');
            response = splits[3];
            return response;
        }
    }
}
