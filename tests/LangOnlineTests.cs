/*
 * Runs the online jobs against the stub controller at Stubs.Devices.Controller.Address: connecting
 * to it, loading blocks to it, and comparing it with the project's PLC_1. Addresses under the
 * reserved .invalid domain stand for places where no controller answers. The class belongs to the
 * 'Controller targets' xUnit collection, so it never runs in parallel with other classes in that
 * collection.
 */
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
            // A successful read connects, finds no fingerprint data and closes the connection, in
            // that order.
            Assert.Equal(string.Join(Environment.NewLine,
                $"SwControllerClassicTarget at {address}, Read: Success",
                $"  connection SPS7 to {address}: Connected",
                "  fingerprint data: none",
                "  closed"), Host.Run("online-connect", address));
        }

        [Fact]
        public void ConnectionServiceRefusesAnAddressNoControllerAnswersAtWithTheOnlineErrorMessage()
        {
            // When no controller answers at the address, the Write attempt is printed as a failure
            // with a message line instead of throwing.
            Assert.Equal(string.Join(Environment.NewLine,
                "SwControllerClassicTarget at plc.invalid, Write: Failure",
                "  message 140/16662"), Host.Run("online-connect", "plc.invalid", "Write"));
        }

        [Fact]
        public void ConnectionServiceRefusesATargetOfAnotherWorkingContext()
        {
            // --project makes the target in the project context rather than the online one. The
            // connection service therefore refuses it before any connection is tried.
            Assert.Equal("SwControllerClassicTarget at plc.invalid, Read: refused: target object does not belong to this working context. Current working context scope is OnlineProject",
                Host.Run("online-connect", "--project", "plc.invalid"));
        }

        [Fact]
        public void OnlineBrowseJobLoadsTheBlocksToTheControllerAndStopsAtTheAccessibleDevicesTargetCacheLeftOutOfTheBuild()
        {
            string address = Stubs.Devices.Controller.Address;
            // Block arguments are KindNumber=Name with an optional ':hex' content. They are listed
            // as OB1, FC2, DB3 whatever order they are given in. After listing them, the job stops
            // where the accessible-devices target cache is needed and reports the
            // NotSupportedException.
            Assert.Equal(string.Join(Environment.NewLine,
                $"controller at {address}: OB1 Main, FC2 Calc, DB3 Data",
                "stops in TargetCacheFactory.CreateLifelistTargetCache: NotSupportedException: the plus controllers' accessible-devices target cache is left out of the build with the import model it needs"),
                Host.Run("online-browse", address, "DB3=Data", "OB1=Main:0A0B", "FC2=Calc:01"));
        }

        [Fact]
        public void ControllerRefusesABlockOfAKindItDoesNotHold()
        {
            // UDT is not among the kinds the controller holds, so the job throws ArgumentException
            // naming the kinds it does hold.
            Assert.Equal("the controller holds no block of kind 'UDT' (kinds: OB, FB, FC, DB)",
                Assert.Throws<ArgumentException>(() => Host.Run("online-browse", Stubs.Devices.Controller.Address, "UDT5=Type")).Message);
        }

        [Fact]
        public void OnlineCompareJobTakesPlc1OnlineAndStopsAtTheOnlineTargetCacheLeftOutOfTheBuild()
        {
            string address = Stubs.Devices.Controller.Address;
            // The arguments before '--' are the project's blocks, and those after it are the
            // controller's. PLC_1 goes online before the job stops at the online target cache.
            Assert.Equal(string.Join(Environment.NewLine,
                $"PLC_1: OB1=Main, FC2=Calc; controller at {address}: OB1 Main, DB3 Data",
                $"PLC_1 to {address}: Online",
                "stops in TargetCacheFactory.CreateOnlineProjectTargetCache: NotSupportedException: the plus controllers' online target cache is left out of the build with the import model it needs"),
                Host.Run("online-compare", address, "OB1=Main", "FC2=Calc", "--", "OB1=Main:0A0B", "DB3=Data"));
            // Where nothing answers at the address the user gives, PLC_1 stays offline.
            Assert.Contains("PLC_1 to cell8.invalid: ConnectingFailed", Host.Run("online-compare", "cell8.invalid", "FB2=Fill", "--", "FB2=Fill"));
        }
    }
}
