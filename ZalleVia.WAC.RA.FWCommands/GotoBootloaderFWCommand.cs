/*
 * Sends gotobootloader, reads a reply and leaves the port open, with only the base ERR check
 * applied.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class GotoBootloaderFWCommand : ZalleviaFWCommand
    {
        private const string Command = @"gotobootloader";

        #region Constructors
        internal GotoBootloaderFWCommand()
        {
        }
        #endregion

        public override ZalleviaFWCommand Execute()
        {
            Execute(Command, true,false);
            return this;
        }
    }
}
