/*
 * Sends umac_sm_show and builds a list of SinkResult entries from the text between "ScanResults:"
 * and "CurrentState:". Filtering the reply first matters, because the regex's dot does not cross
 * newlines. Each entry is split on "HR" and then on commas, and its values are read by position.
 * Errors are logged, and the list keeps the entries added before the failure.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    class GetSinkListFWCommand : ZalleviaFWCommand
    {
        /*
         * umac_sm_show - displays the list of sinks
         */
        #region Constants
        private const string _command = @"umac_sm_show";
        #endregion

        #region Private Member Variables
        #endregion

        #region Public Properties
        /// <summary>
        /// Holds one sink's fields exactly as text; callers convert them if needed.
        /// </summary>
        public class SinkResult
        {
            string _HR;
            string _LR;
            string _WVAN;
            string _BEACON;
            string _ID;

            //each value is read in hex string
            public string HR { get { return _HR; } internal set { _HR = value; } }
            public string LR { get { return _LR; } internal set { _LR = value; } }
            public string WVAN { get { return _WVAN; } internal set { _WVAN = value; } }
            public string BEACON { get { return _BEACON; } internal set { _BEACON = value; } }
            public string ID { get { return _ID; } internal set { _ID = value; } }
        }

        private List<SinkResult> _sinkResults;
        /// <summary>
        /// Replaced with a new list on every Execute, so earlier results are not merged in.
        /// </summary>
        public List<SinkResult> SinkResults { get { return _sinkResults; } private set { _sinkResults = value; } }
        #endregion

        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            FilterResponse();

            try
            {
                SinkResults = new List<SinkResult>();
                //separate the ScanResults from the rest of the response
                string sinkResult = Regex.Replace(_response, @".*ScanResults:(?<sinklist>.*)CurrentState:.*", @"${sinklist}");

                // Splitting on "HR" removes that text, so "HR=1A,LR=2B,ID=3,BEACON=4,WVAN=5"
                // becomes the chunk "=1A,LR=2B,ID=3,BEACON=4,WVAN=5".
                string[] resultSetArr = sinkResult.Split(new string[] { "HR" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var result in resultSetArr)
                {
                    // Values are read by position in the fixed order HR, LR, ID, BEACON, WVAN,
                    // taking the text after the first '='. A piece without '=' is kept whole.
                    string[] atts = result.Split(',');

                    // Only chunks with exactly five parts are kept; a chunk ending in a comma
                    // splits into six and is skipped.
                    if (atts.Length == 5)
                    {
                        SinkResults.Add(new SinkResult()
                        {
                            HR = atts[0].Substring(atts[0].IndexOf('=') + 1),
                            LR = atts[1].Substring(atts[1].IndexOf('=') + 1),
                            ID = atts[2].Substring(atts[2].IndexOf('=') + 1),
                            BEACON = atts[3].Substring(atts[3].IndexOf('=') + 1),
                            WVAN = atts[4].Substring(atts[4].IndexOf('=') + 1)
                        });
                    }
                }
            }
            catch (Exception e)
            {
                LogHelpers.LogError(e);
            }

            return this;
        }
        #endregion
    }
}
