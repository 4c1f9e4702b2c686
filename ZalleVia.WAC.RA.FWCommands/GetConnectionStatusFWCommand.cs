/*
 * Sends dev_table_dump 3, takes the number on the reply's second line and reports connected only
 * when it equals 6.
 */
using System.Text.RegularExpressions;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    class GetConnectionStatusFWCommand : ZalleviaFWCommand
    {
        #region Constants
        private const string _command = @"dev_table_dump 3";
        #endregion

        #region Private Member Variables
        private int? _returnValue;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gives null until a reply has parsed, true only for 6, and false for any other parsed
        /// number.
        /// </summary>
        public bool? IsConnected
        {
            get
            {
                if (_returnValue == 6) return true;
                else if (_returnValue.HasValue == true) return false;
                return null;
            }
        }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);

            int returnValue;
            // The regex replaces each line plus its following line with just that following line.
            // For "dev_table_dump 3\n6\n" the result is "6", which parses to 6. A failed parse
            // keeps any earlier _returnValue.
            if(int.TryParse( Regex.Replace(_response, @"[^\n]*\n(?<parametervalue>[^\n]*)", @"${parametervalue}"), out returnValue))
                _returnValue = returnValue;
            else
            {
               LogHelpers.LogWarning("dev_table_dump 3 did not return a valid response");                
            }

            return this;
        }
        #endregion
    }
}
