using System;
using System.Collections.Specialized;
using System.Configuration;
using AdapterStandIn;
using Xunit;
using ZalleVia.WAC.RA.UsbPort;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WAC.Tests
{
    /// <summary>
    /// Each test gets a new adapter stand-in on the ports that the Simulator container's settings
    /// name; the program's shared port is closed after each test.
    /// </summary>
    public abstract class AdapterTest : IDisposable
    {
        protected readonly Adapter adapter;

        static AdapterTest()
        {
            ZalleviaUSBPortRegistration.Register();
        }

        protected AdapterTest() : this(new NameValueCollection())
        {
        }

        protected AdapterTest(NameValueCollection settings)
        {
            adapter = new Adapter(settings);
            adapter.Start(ConfigurationManager.AppSettings["ZalleViaPort"], ConfigurationManager.AppSettings["DebugPort"]);
        }

        public void Dispose()
        {
            ZalleviaUSBPortBase.Instance.ClosePort();
            adapter.Dispose();
        }
    }
}
