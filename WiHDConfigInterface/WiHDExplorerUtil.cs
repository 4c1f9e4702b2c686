/*
 * Keeps three static Hashtables keyed by boxed int, and the three Get methods all read them
 * through Lookup. Until Init has run, every Get call returns "Unknown". Calling Init again clears
 * each table and fills it anew.
 */
using System.Collections;

namespace WiHDConfigInterface
{
    /// <summary>
    /// Names of the codes get_av_info reports: the video identification code (vic), the audio
    /// sampling frequency (audio sf) and the audio channel count (audio ch). Init fills the tables;
    /// a code not in a table gives "Unknown".
    /// </summary>
    public static class WiHDExplorerUtil
    {
        /// <summary>
        /// Init puts codes 1 to 37 here from the vic array, 128 to 136 from the pc array, and sets
        /// 200 and 201 one by one. Every other code, 0 included, has no entry.
        /// </summary>
        static Hashtable mVicInfo = new Hashtable();
        static Hashtable mAudioSamplingFreq = new Hashtable();
        static Hashtable mAudioChannelInfo = new Hashtable();

        public static void Init()
        {
            string[] vic = {
                "", "640x480p 59.94 Hz/60 Hz", "720x480p 59.94 Hz/60 Hz", "1280x720p 59.94 Hz/60 Hz",
                "1920x1080i 59.94 Hz/60 Hz", "720(1440)x480i 59.94 Hz/60 Hz", "720(1440)x240p 59.94 Hz/60 Hz",
                "2880x480i 59.94 Hz/60 Hz", "2880x240p 59.94 Hz/60 Hz", "1440x480p 59.94 Hz/60 Hz",
                "1920x1080p 59.94 Hz/60 Hz", "720x576p 50 Hz", "1280x720p 50 Hz", "1920x1080i 50 Hz",
                "720(1440)x576i 50 Hz", "720(1440)x288p 50 Hz", "2880x576i 50 Hz", "2880x288p 50 Hz",
                "1440x576p 50 Hz", "1920x1080p 50 Hz", "1920x1080p 23.97 Hz/24 Hz", "1920x1080p 25 Hz",
                "1920x1080p 29.97 Hz/30 Hz", "2880x480p 59.94 Hz/60 Hz", "2880x576p 50 Hz",
                "1920x1080i (1250total) 50 Hz", "1920x1080i 100 Hz", "1280x720p 100 Hz", "720x576p 100 Hz",
                "720(1440)x576i 100 Hz", "1920x1080i 119.88/120 Hz", "1280x720p 119.88/120 Hz",
                "720x480p 119.88/120 Hz", "720(1440)x480i 119.88/120 Hz", "720X576p 200 Hz",
                "720(1440)x576i 200 Hz", "720x480p 239.76/240 Hz", "720(1440)x480i 239.76/240 Hz" };
            mVicInfo.Clear();
            // The loop starts at 1, so the empty entry 0 is never stored and code 0 reads
            // "Unknown". Otherwise the array index is the code: vic[16] becomes code 16,
            // "2880x576i 50 Hz".
            for (int i = 1; i < vic.Length; i++)
            {
                mVicInfo[i] = vic[i];
            }
            string[] pc = { "1024x768 60 Hz", "1280x768 60 Hz", "1280x800 60 Hz", "1440x900 60 Hz", "1280x1024 60 Hz",
                "1440x1050 60 Hz", "1680x1050 60 Hz", "1600x1200 60 Hz", "1920x1200 60 Hz" };
            // PC formats take the codes from 128 up: pc[0] is code 128 and pc[8], the last, is
            // code 136.
            for (int i = 0; i < pc.Length; i++)
            {
                mVicInfo[128 + i] = pc[i];
            }
            mVicInfo[200] = "800x600 60 Hz";
            mVicInfo[201] = "848x480 60 Hz";

            // The array index is the code, so 0 gives "32 kHz" and 6 gives "192 kHz".
            string[] sf = { "32 kHz", "44.1 kHz", "48 kHz", "88.2 kHz", "96 kHz", "176.4 kHz", "192 kHz" };
            mAudioSamplingFreq.Clear();
            for (int i = 0; i < sf.Length; i++)
            {
                mAudioSamplingFreq[i] = sf[i];
            }

            mAudioChannelInfo.Clear();
            mAudioChannelInfo[0] = "In AudioInfo Frame, compress";
            // Code i from 1 to 7 means i + 1 channels: 1 gives "2 Channel" and 7 gives "8
            // Channel".
            for (int i = 1; i < 8; i++)
            {
                mAudioChannelInfo[i] = (i + 1) + " Channel";
            }
        }

        public static string GetVicInfo(int aVic)
        {
            return Lookup(mVicInfo, aVic);
        }

        public static string GetAudioSamplingFreq(int aCode)
        {
            return Lookup(mAudioSamplingFreq, aCode);
        }

        public static string GetAudioChannelInfo(int aCode)
        {
            return Lookup(mAudioChannelInfo, aCode);
        }

        /// <summary>
        /// A Hashtable indexer returns null for a missing key instead of throwing, and Lookup turns
        /// that null into "Unknown". The key is boxed as an int, so it equals the int keys that
        /// Init stored.
        /// </summary>
        static string Lookup(Hashtable aTable, int aCode)
        {
            string s = (string)aTable[aCode];
            return s == null ? "Unknown" : s;
        }
    }
}
