/*
 * Tests UtilLib's handling of decoded messages. Replies are sorted apart from host log lines.
 * Embedded log templates are formatted with their parameters and "%%" comes out as a literal
 * percent. A request on a port that was never opened returns ERROR. The tests share no instance
 * state, but the template table they set is a static field of Util.
 */
using System.Collections;
using System.IO.Ports;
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
            // The HT_LOG line reaches the log with its tags and <EOF> stripped. The ELOG line is
            // not host log, so it stays whole among the replies.
            ArrayList received = new ArrayList { "OK<EOF>", "<HT_LOG>12:00:00> HCTL: link up</HT_LOG><EOF>", "<ELOG>12:00:00> UMAI: scan</ELOG><EOF>" };
            ArrayList replies = new ArrayList(), hostLog = new ArrayList(), rows = new ArrayList();

            Util.DecodePacketInfoForHostProcessor(received, replies, hostLog, false, ref rows);

            Assert.Equal(new object[] { "OK<EOF>", "<ELOG>12:00:00> UMAI: scan</ELOG><EOF>" }, replies.ToArray());
            Assert.Equal(new object[] { "12:00:00> HCTL: link up" }, hostLog.ToArray());
            Assert.Empty(rows);
        }

        [Fact]
        public void ALiteralPercentInAnEmbeddedLogTemplateStaysLiteral()
        {
            // The table is static, so any later decode in the same process sees these two
            // templates unless it is replaced.
            Util.mSB91XXMessageIdMessageString = new[] { new MessageIdMessageString(0, "load 100%% at %d"), new MessageIdMessageString(1, "100%% done") };
            string result = "", response = "";
            ArrayList rows = new ArrayList();

            // %d takes the first parameter, 7, and "%%" must come out as a single "%" rather than
            // start a format.
            Util.DecodePacketInfoForEmbeddedProcessor(new PacketInfo { mDebugOpcode = DEBUG_OPCODE.DEBUG_OP_PRINTF, mDebugIndex = 0, mParametersArray = new uint[] { 7, 0, 0, 0, 0, 0 } }, ref result, ref response, ref rows);
            Assert.Equal("(0) 0:load 100% at 7", result);
            Util.DecodePacketInfoForEmbeddedProcessor(new PacketInfo { mDebugOpcode = DEBUG_OPCODE.DEBUG_OP_PRINTF_V2, mDebugIndex = 1, mParametersArray = new uint[6] }, ref result, ref response, ref rows);
            Assert.Equal("0 0 (0) 1:100% done", result);
        }

        /// <summary>
        /// A request on a closed port gets no answer within its 3 s: neither form gives back OK,
        /// nor the reply an earlier request got.
        /// </summary>
        [Fact]
        public void AnUnansweredRequestFailsWithoutAnEarlierReply()
        {
            byte[] earlierReply = { 1, 2, 3 }, command = { 0x10 }, reply = null;
            // Stores a reply as though an earlier request had received it, so the test can check
            // it is not handed back for the new request.
            Util.TxRxCommandResponseForTensilicaCallBackFunc(ref earlierReply);
            string text = "";

            // This SerialPort is never opened, so nothing answers, and the byte form must leave
            // reply null.
            Assert.Equal(ERROR_CODE.ERROR, Util.TxRxCommandForTensilica(new SerialPort(), 0x10010, ref command, ref reply));
            Assert.Null(reply);
            Assert.Equal(ERROR_CODE.ERROR, Util.TxRxCommandForTensilica(new SerialPort(), 0x10010, "version", ref text));
        }
    }
}
