/*
 * Sends disable_autosleep and relies only on the base class ERR check, with no reply parsing.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class SetAutosleepFWModeCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"disable_autosleep";
        #endregion

        #region Constructors
        internal SetAutosleepFWModeCommand()
        {
        }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            return this;
        }
        #endregion
    }
}
