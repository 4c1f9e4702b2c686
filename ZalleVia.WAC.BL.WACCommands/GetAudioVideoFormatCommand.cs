/*
 * Reads the audio and video formats in one firmware query, preferring the channel count as the
 * audio format.
 */
using System;
using ZalleVia.WAC.RA.FWCommands;

namespace ZalleVia.WAC.BL.WACCommands
{
    public class GetAudioVideoFormatCommand : NonOperationalCommand<GetAudioVideoFormatCommand>
    {
        public string AudioFormat { get; private set; }
        public string VideoFormat { get; private set; }

        public override GetAudioVideoFormatCommand Execute()
        {
            var cmd = new GetAudioVideoFormatsFWCommand();
            cmd.Execute();

            // A null or empty channel count falls back to the sampling frequency.
            AudioFormat = !String.IsNullOrEmpty(cmd.AudioNumberOfChannels) ?
              cmd.AudioNumberOfChannels : cmd.AudioSamplingFreq;

            VideoFormat = cmd.VideoFormat;

            return this;
        }
    }
}
