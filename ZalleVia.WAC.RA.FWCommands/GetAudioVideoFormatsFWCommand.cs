/*
 * Sends get_av_info, splits the reply into name/value pairs, then converts the vic, audio ch and
 * audio sf codes into readable text through static lookup tables. The pairs must be parsed first,
 * because both format steps read the shared pair dictionary. A code that parses but is missing
 * from its table becomes a localized unknown label. Parse errors are logged rather than thrown, so
 * a caller only sees null or unchanged properties.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZalleVia.WAC.Common;

namespace ZalleVia.WAC.RA.FWCommands
{
    class GetAudioVideoFormatsFWCommand : ZalleviaFWCommand
    {
        #region Lookup Tables
        /// <summary>
        /// Keys are the decimal text of the number parsed from the reply, so a reply value that
        /// parses to 2 selects "48 kHz".
        /// </summary>
        private static Dictionary<string, string> AudioSamplingFreqLookupTable = new Dictionary<string, string>()
        {
            { "0", "32 kHz" },
            { "1", "44.1 kHz" },
            { "2", "48 kHz" },
            { "3", "88.2 kHz" },
            { "4", "96 kHz" },
            { "5", "176.4 kHz" },
            { "6", "192 kHz" }
        };

        /// <summary>
        /// Indexed the same way as the sampling table; apart from code 0, each code maps to one
        /// more channel than its value, for example 5 gives "6 Channel".
        /// </summary>
        private static Dictionary<string, string> AudioNoOfChannelLookupTable = new Dictionary<string, string>()
        {
            { "0", "In AudioInfo Frame, compress" },
            { "1", "2 Channel" },
            { "2", "3 Channel" },
            { "3", "4 Channel" },
            { "4", "5 Channel" },
            { "5", "6 Channel" },
            { "6", "7 Channel" },
            { "7", "8 Channel" }
        };
        #endregion

        #region Constants
        private const string _command = @"get_av_info";
        /// <summary>
        /// These three names must equal the attribute text captured by the regex after TrimEnd, or
        /// the matching property is never set.
        /// </summary>
        private const string _vicPararmeterName = "vic";
        private const string _audioChParameterName = "audio ch";
        private const string _audioSFParameterName = "audio sf";

        #endregion

        #region Private Member Variables
        /// <summary>
        /// The three results stay null until a matching attribute is found, and keep an earlier
        /// Execute's value if a later reply lacks that attribute.
        /// </summary>
        private string _audioSFrequency = null;
        private string _audioChannel = null;
        private string _videoFormat = null;
        /// <summary>
        /// Cleared and refilled on every Execute; the ref argument is this same field.
        /// </summary>
        private Dictionary<string, string> _attributeValuePairs = new Dictionary<string, string>();
        #endregion

        #region Public Properties
          internal string AudioSamplingFreq { get { return _audioSFrequency; } private set { _audioSFrequency = value; } }
          
          internal string AudioNumberOfChannels { get { return _audioChannel; } private set { _audioChannel = value; } }
          
          internal string VideoFormat { get { return _videoFormat; } private set { _videoFormat = value; } }
        #endregion
        
        #region Public Methods
        public override ZalleviaFWCommand Execute()
        {
            Execute(_command);
            // Runs before the two format steps because they look up keys in _attributeValuePairs
            // and would otherwise see the previous reply's pairs.
            GetAttributeValuePairs(_response, ref _attributeValuePairs);
            GetVideoFormat(_response);
            GetAudioFormat(_response);

            return this;
        }

        /// <summary>
        /// Skips the first command length plus one characters of the reply, then reads each "name
        /// value" line. For "vic 10\n", group 1 is "vic " (trimmed to "vic") and group 2 is "10". A
        /// duplicate name makes Add throw; it is logged and later pairs are not added. A reply
        /// shorter than the skipped prefix throws in Substring and leaves the dictionary empty.
        /// </summary>
        private void GetAttributeValuePairs(string _response, ref Dictionary<string, string> AttributeValuePairs)
        {
            AttributeValuePairs.Clear();

            string _regExPattern = @"([\w\s][^\d]+)(\w+)\n";
            try
            {
                Regex regExpr = new Regex(_regExPattern);
                foreach (Match match in regExpr.Matches(_response.Substring(_command.Length + 1)))
                {
                    if (match.Groups.Count == 3)
                    {
                        AttributeValuePairs.Add(match.Groups[1].Value.TrimEnd(), match.Groups[2].Value);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelpers.LogError(e);
            }
        }

        private void GetAudioFormat(string _response)
        {
            // A missing key leaves the property untouched rather than clearing it.
            if (_attributeValuePairs.ContainsKey(_audioChParameterName))
            {
                AudioNumberOfChannels = GetAudioFormat(AudioNoOfChannelLookupTable,
                                     _attributeValuePairs[_audioChParameterName]);
            }

            if (_attributeValuePairs.ContainsKey(_audioSFParameterName))
            {
                AudioSamplingFreq = GetAudioFormat(AudioSamplingFreqLookupTable,
                                     _attributeValuePairs[_audioSFParameterName]);
            }
        }

        /// <summary>
        /// Parses lookupKey with StringHelpers.GetLongFromHex and uses the number's decimal text as
        /// the table key. Any exception is logged and null is returned, so the caller overwrites
        /// the property with null.
        /// </summary>
        private string GetAudioFormat( Dictionary<string, string> audioMap, string lookupKey )
        {
            string format = null;
            
            try
            {
                long val = StringHelpers.GetLongFromHex(lookupKey);
                if (audioMap.ContainsKey(val.ToString()))
               format = audioMap[val.ToString()];
                else
               format = WiHDLocalization.ToLocalizedString(WacLabelId.Unknown);
            }
            catch (Exception e)
            {
                LogHelpers.LogError(e);
            }
            return format;
        }
       
        /// <summary>
        /// Unlike the audio path, a parse failure here leaves VideoFormat unchanged, because the
        /// assignment is never reached.
        /// </summary>
        private void GetVideoFormat(string _response)
        {
            if (_attributeValuePairs.ContainsKey(_vicPararmeterName))
            {
                try
                {
                    long vicLookup = StringHelpers.GetLongFromHex(_attributeValuePairs[_vicPararmeterName]);
                    // For example, a vic value that parses to 16 selects "2880x576i 50 Hz".
                    // Numbers outside the table, such as 40, get the UnknownVideoFormat label.
                    if (_vicToFormatMap.ContainsKey(vicLookup.ToString()))
                        VideoFormat = _vicToFormatMap[vicLookup.ToString()];
                    else
                        VideoFormat = WiHDLocalization.ToLocalizedString(WacLabelId.UnknownVideoFormat);
                }
                catch (Exception e)
                {
                    LogHelpers.LogError(e);
                }
            }
        }

        #region Lookup Table
        /// <summary>
        /// Keys are decimal strings with gaps after 37 and between 136 and 200; any number in those
        /// gaps falls through to the unknown-format label.
        /// </summary>
        private static Dictionary<string, string> _vicToFormatMap = new Dictionary<string, string>()
        {
            { "1", "640x480p 59.94 Hz/60 Hz" },
            { "2", "720x480p 59.94 Hz/60 Hz" },
            { "3", "1280x720p 59.94 Hz/60 Hz" },
            { "4", "1920x1080i 59.94 Hz/60 Hz" },
            { "5", "720(1440)x480i 59.94 Hz/60 Hz" },
            { "6", "720(1440)x240p 59.94 Hz/60 Hz" },
            { "7", "2880x480i 59.94 Hz/60 Hz" },
            { "8", "2880x240p 59.94 Hz/60 Hz" },
            { "9", "1440x480p 59.94 Hz/60 Hz" },
            { "10", "1920x1080p 59.94 Hz/60 Hz" },
            { "11", "720x576p 50 Hz" },
            { "12", "1280x720p 50 Hz" },
            { "13", "1920x1080i 50 Hz" },
            { "14", "720(1440)x576i 50 Hz" },
            { "15", "720(1440)x288p 50 Hz" },
            { "16", "2880x576i 50 Hz" },
            { "17", "2880x288p 50 Hz" },
            { "18", "1440x576p 50 Hz" },
            { "19", "1920x1080p 50 Hz" },
            { "20", "1920x1080p 23.97 Hz/24 Hz" },
            { "21", "1920x1080p 25 Hz" },
            { "22", "1920x1080p 29.97 Hz/30 Hz" },
            { "23", "2880x480p 59.94 Hz/60 Hz" },
            { "24", "2880x576p 50 Hz" },
            { "25", "1920x1080i (1250total) 50 Hz" },
            { "26", "1920x1080i 100 Hz" },
            { "27", "1280x720p 100 Hz" },
            { "28", "720x576p 100 Hz" },
            { "29", "720(1440)x576i 100 Hz" },
            { "30", "1920x1080i 119.88/120 Hz" },
            { "31", "1280x720p 119.88/120 Hz" },
            { "32", "720x480p 119.88/120 Hz" },
            { "33", "720(1440)x480i 119.88/120 Hz" },
            { "34", "720X576p 200 Hz" },
            { "35", "720(1440)x576i 200 Hz" },
            { "36", "720x480p 239.76/240 Hz" },
            { "37", "720(1440)x480i 239.76/240 Hz" },
            { "128", "1024x768 60 Hz" },
            { "129", "1280x768 60 Hz" },
            { "130", "1280x800 60 Hz" },
            { "131", "1440x900 60 Hz" },
            { "132", "1280x1024 60 Hz" },
            { "133", "1440x1050 60 Hz" },
            { "134", "1680x1050 60 Hz" },
            { "135", "1600x1200 60 Hz" },
            { "136", "1920x1200 60 Hz" },
            { "200", "800x600 60 Hz" },
            { "201", "848x480 60 Hz" }
        };

        #endregion
        #endregion
    }
}
