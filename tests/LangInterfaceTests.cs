using System;
using System.Linq;
using Start;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangInterfaceTests
    {
        [Fact]
        public void SwTargetsJobGivesASoftwareTargetIdToAnS71500ControllerTargetWithIecPlOnly()
        {
            // The stand-in controller's description gives its PLC family (S7-1500): IEC PL is on unless switched off. The
            // service lists the enabled targets its query of the derived types of ControllerTargetData finds.
            string[] lines = Host.Run("sw-targets", "SwTarget_1", "SwTarget_2:disabled").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Matches("^SwTarget_1: software target id [0-9A-F]{2}(-[0-9A-F]{2}){7}$", lines[0]);
            Assert.Equal("SwTarget_2: software target id none", lines[1]);
            // Other jobs' controller targets of the project may stand beside it (names of their own).
            Assert.Matches("^targets: (.*, )?SwTarget_1(, .*)?$", lines[2]);
            Assert.DoesNotContain("SwTarget_2", lines[2]);
            Assert.Equal("target of an id of another kind: none", lines[3]);
        }

        [Fact]
        public void SwTargetsJobRefusesATargetItCannotMake()
        {
            Assert.Contains("NAME[:disabled]", Assert.Throws<ArgumentException>(() => Host.Run("sw-targets", "PLC_1:off")).Message);
            Assert.Throws<ArgumentException>(() => Host.Run("sw-targets"));
        }
    }
}
