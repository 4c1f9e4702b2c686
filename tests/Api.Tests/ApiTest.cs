using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using AdapterStandIn;
using UtilLib;
using WiHDConfigInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Api.Tests
{
    /// <summary>
    /// Each test starts the adapter stand-in under the port name the PortDiscoveryMethod setting
    /// gives (a link in the working directory, where the devcon stand-in finds it too), then opens
    /// the API on it as WiHDValidate does; the events and progress it reports are kept.
    /// </summary>
    public abstract class ApiTest : IDisposable
    {
        protected readonly Adapter adapter;
        protected readonly WiHDExplorerInterfaceAPI api;
        protected readonly ArrayList events = ArrayList.Synchronized(new ArrayList());
        protected readonly ArrayList progress = ArrayList.Synchronized(new ArrayList());

        protected ApiTest() : this(new NameValueCollection())
        {
        }

        protected ApiTest(NameValueCollection settings)
        {
            adapter = new Adapter(settings);
            adapter.Start(ConfigurationManager.AppSettings["PortDiscoveryMethod"], null);
            api = new WiHDExplorerInterfaceAPI(HOST_INTERFACE_TYPE.USB_BUS, "", (o, e) => events.Add(e), (p, s) => progress.Add(p + " " + s));
            Assert.Equal(SB_STATUS.OK, api.Open());
        }

        /// <summary>
        /// Performs the task and waits for its result, as ExecuteTaskBlocking does.
        /// </summary>
        protected WiHD_Result_t Perform(WIHD_TASK_ID task, object input, object output)
        {
            WiHD_Result_t result = new WiHD_Result_t();
            api.ExecuteTaskBlocking(new TaskObject { mId = task, mInputObject = input, mOutputObject = output }, ref result);
            return result;
        }

        public void Dispose()
        {
            api.Close();
            adapter.Dispose();
        }
    }
}
