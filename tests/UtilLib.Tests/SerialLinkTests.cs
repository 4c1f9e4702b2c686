/*
 * Runs UtilLib's serial helpers against an Adapter started on the one port that
 * Util.GetSerialPortDetails reports. HostLinkTest's constructor demands exactly one port, named
 * COM_UTILLIB_TESTS. It starts the Adapter with the given settings under that name, and only then
 * opens the shared static Util.mNxpSerialPort. Dispose closes that port before disposing the
 * Adapter. The tests call the programmer and the state machine without handing them a port, and
 * read the outcome back from the Adapter's flash arrays.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using AdapterStandIn;
using UtilLib;
using Xunit;

namespace UtilLib.Tests
{
    /// <summary>
    /// Each test finds the port by the PortDiscoveryMethod setting, starts the adapter stand-in
    /// under that name, and opens the link as WiHDConfigInterface does.
    /// </summary>
    public abstract class HostLinkTest : IDisposable
    {
        protected readonly Adapter adapter;

        protected HostLinkTest() : this(new NameValueCollection())
        {
        }

        protected HostLinkTest(NameValueCollection settings)
        {
            // The settings go straight to the Adapter; the parameterless constructor hands it an
            // empty collection.
            adapter = new Adapter(settings);
            ArrayList ports = new ArrayList();
            Util.GetSerialPortDetails(ref ports);
            // Assert.Single fails the whole test if discovery finds no port or more than one.
            SerialPortDetails port = (SerialPortDetails)Assert.Single(ports);
            Assert.Equal("COM_UTILLIB_TESTS", port.mCommPortName);

            adapter.Start(port.mCommPortName, null);
            Util.mNxpSerialPort = new SerialPort(port.mCommPortName, 115200, Parity.None, 8, StopBits.Two);
            Util.mNxpSerialPort.Open();
            // RTS and handshaking are set after Open, on the already open port.
            Util.mNxpSerialPort.RtsEnable = false;
            Util.mNxpSerialPort.Handshake = Handshake.None;
        }

        public void Dispose()
        {
            Util.mNxpSerialPort.Close();
            adapter.Dispose();
        }
    }

    public class SerialLinkTests : HostLinkTest
    {
        [Fact]
        public void TheUartProgrammerWritesTheImageIntoTheBasebandFlash()
        {
            // The image is 0xE0000 bytes of 0xFF with two marked pages: 0x2000–0x20FF counts up
            // 0..255 and 0x20100–0x201FF counts down, so image[0x20105] is 250.
            byte[] image = Enumerable.Repeat((byte)0xFF, 0xE0000).ToArray();
            for (int i = 0; i < 256; i++)
            {
                image[0x2000 + i] = (byte)i;
                image[0x20100 + i] = (byte)(255 - i);
            }
            string fileName = Path.GetTempFileName();
            File.WriteAllBytes(fileName, image);
            BackgroundWorker noWorker = null;

            ERROR_CODE result = new EmbeddedProgrammer(EMBEDDED_PROGRAMMING_INTF.HOST_UART, fileName, false, ref noWorker).Start();

            Assert.Equal(ERROR_CODE.OK, result);
            // Each window spans 0x1000 bytes, so it also checks that the 0xFF bytes around each
            // marked page reached the flash unchanged.
            Assert.Equal(image.Skip(0x2000).Take(0x1000), adapter.BasebandFlash.Skip(0x2000).Take(0x1000));
            Assert.Equal(image.Skip(0x20000).Take(0x1000), adapter.BasebandFlash.Skip(0x20000).Take(0x1000));
            File.Delete(fileName);
        }

        [Fact]
        public void AnErrReplyIsAReplyButAlsoAnError()
        {
            ArrayList events = new ArrayList(), errors = new ArrayList(), reply = new ArrayList();

            // An unknown command gets an ERR line back; the call still returns OK and puts that
            // same line into both the reply list and the errors list.
            ERROR_CODE result = new EmbeddedSerialStateMachine().SendCommandAndGetResponse(null, "no_such_command", 2000, ref events, ref errors, ref reply);

            Assert.Equal(ERROR_CODE.OK, result);
            Assert.Equal(new object[] { "ERR unknown command<EOF>" }, reply.ToArray());
            Assert.Equal(reply.ToArray(), errors.ToArray());
        }

        [Fact]
        public void AnUnansweredCommandTimesOut()
        {
            // With the Adapter silent, the 300 timeout must run out and no event may be recorded.
            adapter.Responding = false;
            ArrayList events = new ArrayList(), errors = new ArrayList(), reply = new ArrayList();

            ERROR_CODE result = new EmbeddedSerialStateMachine().SendCommandAndGetResponse(null, "log_off", 300, ref events, ref errors, ref reply);

            Assert.Equal(ERROR_CODE.ERROR_TIMEOUT_OCCUR, result);
            Assert.Empty(events);
        }
    }
}
