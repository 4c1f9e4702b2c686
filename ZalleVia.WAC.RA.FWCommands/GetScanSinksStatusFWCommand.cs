/*
 * Polls scan_status and maps the filtered reply OK to complete and "In Progress" to not complete.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class GetScanSinksStatusFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"scan_status";
        #endregion

        #region Private Member Variables
        private bool? _isComplete;
        #endregion

        #region Public Properties

        public bool? IsComplete { get { return _isComplete; } set { _isComplete = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            FilterResponse();
            // Any other reply leaves IsComplete unchanged, which is null on a fresh instance.
            if (_response == "OK")
                IsComplete = true;
            else if (_response == "In Progress")
                IsComplete = false;

            return this;
        }
        #endregion
    }
}
