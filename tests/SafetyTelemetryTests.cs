using System;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    public class SafetyTelemetryTests
    {
        [Fact]
        public void ProjectIdJobGivesEachProjectItsOwnLastingId()
        {
            string id = Host.Run("safety-project-id", "projects/Line1.ap");

            Assert.True(Guid.TryParse(id, out _));
            Assert.Equal(id, Host.Run("safety-project-id", "projects/Line1.ap"));
            Assert.NotEqual(id, Host.Run("safety-project-id", "projects/Line2.ap"));
        }

        [Fact]
        public void TelemetryJobSendsTheGroupCountsOfDepthsOneToSixForTheOpenProject()
        {
            string id = Host.Run("safety-project-id", "projects/Line1.ap");

            string result = Host.Run("safety-telemetry", "projects/Line1.ap", "GroupsWithGroupSignaturesWrittenToSystemInfoDb", "PLC_FAMILY_A", "1:3,2:4,6:1,9:7");

            Assert.StartsWith($"GroupsWithGroupSignaturesWrittenToSystemInfoDb of project {id}", result);
            Assert.Contains("PlcInformation { PlcFamily=PLC_FAMILY_A, Product=Safety }", result);
            Assert.Contains("GroupCountAll=8, GroupCountOnRootLevel=3, GroupCountOnLevel1=4, GroupCountOnLevel2=0, GroupCountOnLevel3=0, GroupCountOnLevel4=0, GroupCountOnLevel5=1", result);
            Assert.Throws<ArgumentException>(() => Host.Run("safety-telemetry", "projects/Line1.ap", "NoSuchEvent", "PLC_FAMILY_A"));
        }

        [Fact]
        public void AllFourTelemetryInterfacesAreServedByOneService()
        {
            object telemetry = Dlc.Load<ICompileTelemetry>();

            Assert.NotNull(telemetry);
            Assert.Same(telemetry, Dlc.Load<IAccessControlTelemetry>());
            Assert.Same(telemetry, Dlc.Load<IDownloadTelemetry>());
            Assert.Same(telemetry, Dlc.Load<ISafetyModeServiceTelemetry>());
        }

        [Fact]
        public void FLinkIsLoggedUnderAShortHashOfItsGuidAndADirectionWord()
        {
            Guid guid = Guid.NewGuid();
            var send = new FlexibleFLinkInformation(guid, "6ES7", true, 150, 12);
            var receive = new FlexibleFLinkInformation(guid, "6ES7", false, 150, 12);

            Assert.Matches("^[0-9A-F]{16}$", send.Id);
            Assert.Equal(send.Id, receive.Id);
            Assert.NotEqual(send.Id, new FlexibleFLinkInformation(Guid.NewGuid(), "6ES7", true, 150, 12).Id);
            Assert.Equal("Send", send.Direction);
            Assert.Equal("Receive", receive.Direction);
        }
    }
}
