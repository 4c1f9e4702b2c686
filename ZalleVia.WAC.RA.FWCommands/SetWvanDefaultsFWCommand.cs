/*
 * Sends set_wvan_default 0 with a longer timeout and accepts the result only if the raw reply
 * holds exactly one OK.
 */
using System;
using System.Text.RegularExpressions;

namespace ZalleVia.WAC.RA.FWCommands
{
    class SetWvanDefaultsFWCommand : ZalleviaFWCommand
    {
        private const string _command = @"set_wvan_default 0";
        protected override int NumberOfEndTags { get { return 1; } }
        protected override string EndTag { get { return "<EOF>"; } }
        /// <summary>
        /// Base 10000 plus 5000 gives 15 seconds for this command.
        /// </summary>
        override public int ResponseTimeout
        {
            get
            {
                return base.ResponseTimeout + 5000;
            }
        }

        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            // Counts every "OK" in the unfiltered reply; the count must equal NumberOfEndTags (1),
            // so both zero and two matches throw.
            int _okCount = Regex.Matches(_response, "OK").Count;
            if (_okCount != NumberOfEndTags)
                throw new ApplicationException("set_wvan_default 0 Failed to set all defaults");

            return this;
        }
    }
}
