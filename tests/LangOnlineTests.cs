using System;
using Start;
using Xunit;

namespace Tests
{
    // The online job makes an online controller target (in the online context's object frame) and deletes it afterwards.
    [Collection("Controller targets")]
    public class LangOnlineTests
    {
        [Fact]
        public void OnlineConnectJobConnectsToTheControllerAtItsAddressReadsNoFingerprintsThroughTheS7ConnectionAndClosesIt()
        {
            string address = Stubs.Devices.Controller.Address;
            Assert.Equal(string.Join(Environment.NewLine,
                $"SwControllerClassicTarget at {address}, Read: Success",
                $"  connection SPS7 to {address}: Connected",
                "  fingerprint data: none",
                "  closed"), Host.Run("online-connect", address));
        }

        [Fact]
        public void ConnectionServiceRefusesAnAddressNoControllerAnswersAtWithTheOnlineErrorMessage()
        {
            Assert.Equal(string.Join(Environment.NewLine,
                "SwControllerClassicTarget at plc.invalid, Write: Failure",
                "  message 140/16662"), Host.Run("online-connect", "plc.invalid", "Write"));
        }

        [Fact]
        public void ConnectionServiceRefusesATargetOfAnotherWorkingContext()
        {
            Assert.Equal("SwControllerClassicTarget at plc.invalid, Read: refused: target object does not belong to this working context. Current working context scope is OnlineProject",
                Host.Run("online-connect", "--project", "plc.invalid"));
        }
    }
}
