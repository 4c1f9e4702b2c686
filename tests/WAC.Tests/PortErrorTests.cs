using System;
using Xunit;
using ZalleVia.WAC.RA.FWCommands;

namespace WAC.Tests
{
    public class PortErrorTests : AdapterTest
    {
        [Fact]
        public void AnErrReplyThrows()
        {
            ApplicationException e = Assert.Throws<ApplicationException>(() => new ChangeAssociationFWCommand { WVan = "00:00" }.Execute());
            Assert.Contains("Response: ERR", e.Message);
        }

        [Fact]
        public void AnUnansweredCommandTimesOut()
        {
            adapter.Responding = false;
            ApplicationException e = Assert.Throws<ApplicationException>(() => new GetAmtelVersionFWCommand().Execute());
            Assert.Contains("Timed Out", e.InnerException.Message);
        }

        [Fact]
        public void ACommandToARemovedPortFails()
        {
            new GetAmtelVersionFWCommand().Execute();
            adapter.Unplug();
            Assert.Throws<ApplicationException>(() => new GetAmtelVersionFWCommand().Execute());
        }
    }
}
