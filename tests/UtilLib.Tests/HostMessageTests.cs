using System.Collections;
using UtilLib;
using Xunit;

namespace UtilLib.Tests
{
    /// <summary>
    /// WiHDConfigInterface's reader hands each &lt;EOF&gt; message here: replies go back to the
    /// waiting command, host log lines to the log.
    /// </summary>
    public class HostMessageTests
    {
        [Fact]
        public void RepliesAndHostLogLinesAreSortedApart()
        {
            ArrayList received = new ArrayList { "OK<EOF>", "<HT_LOG>12:00:00> HCTL: link up</HT_LOG><EOF>", "<ELOG>12:00:00> UMAI: scan</ELOG><EOF>" };
            ArrayList replies = new ArrayList(), hostLog = new ArrayList(), rows = new ArrayList();

            Util.DecodePacketInfoForHostProcessor(received, replies, hostLog, false, ref rows);

            Assert.Equal(new object[] { "OK<EOF>", "<ELOG>12:00:00> UMAI: scan</ELOG><EOF>" }, replies.ToArray());
            Assert.Equal(new object[] { "12:00:00> HCTL: link up" }, hostLog.ToArray());
            Assert.Empty(rows);
        }
    }
}
