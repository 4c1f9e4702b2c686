/*
 * Sends switch_wvan with the WVan value and treats any filtered reply other than OK as failure by
 * throwing an ApplicationException. On success it returns itself so the caller can chain or read
 * Response.
 */
namespace ZalleVia.WAC.RA.FWCommands
{
    class ChangeAssociationFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"switch_wvan {0}";
        #endregion

        #region Private Member Variables
        private string _WVan;
        #endregion

        #region Public Properties
        public string WVan { get { return _WVan; } set { _WVan = value; } }

        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            // A null WVan formats as empty text, so the line sent is switch_wvan followed by a
            // single space.
            Execute(string.Format(_command,WVan));
            FilterResponse();
            if (_response != "OK")
                throw new System.ApplicationException("Unexpected response");

            return this;
        }
      #endregion
    }
}
