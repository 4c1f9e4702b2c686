using System;
using System.Text.RegularExpressions;

namespace ZalleVia.WAC.RA.FWCommands
{
    /// <summary>
    /// This command is used to get the baseband video link quality.
    /// </summary>
    internal class GetSignalStrengthFWCommand : ZalleviaFWCommand
    {
        private const string _command = "get_hr_link_quality";

        public int? VideoLinkQuality { get; private set; }

        /// <summary>
        /// Executes the firmware command and sets the required properties(if any).
        /// </summary>
        /// <returns></returns>
        public override ZalleviaFWCommand Execute()
        {
            base.Execute(_command);

            // Takes the text after the first '=' up to '<', e.g. "quality=87<" gives "87".
            string video_percent_text = Regex.Replace(_response, @"[^=]*.(?<LinkQuality>[^\<]*)", @"${LinkQuality}");
            int videoPercent;
            // An unparsable reply yields null rather than zero, so callers can tell a missing
            // reading from a zero one.
            if (!int.TryParse(video_percent_text, out videoPercent))
            {
                this.VideoLinkQuality = null;
                return this;
            }

            this.VideoLinkQuality = videoPercent;

            // Readings above 100 are clamped to 100, since the value is a percentage.
            if (VideoLinkQuality > 100)
            {
                this.VideoLinkQuality = 100;
            }

            return this;
        }
    }
}
