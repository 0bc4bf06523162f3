using System;
using Start;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangInterfaceTests
    {
        [Fact]
        public void SwTargetsJobListsNoSoftwareTargetForControllerTargetsWithoutIecPl()
        {
            Assert.Equal(string.Join(Environment.NewLine, "PLC_1: software target id none", "PLC_2: software target id none", "targets: none",
                "target of an id of another kind: none"), Host.Run("sw-targets", "PLC_1", "PLC_2:disabled"));
        }

        [Fact]
        public void SwTargetsJobRefusesATargetItCannotMake()
        {
            Assert.Contains("NAME[:disabled]", Assert.Throws<ArgumentException>(() => Host.Run("sw-targets", "PLC_1:off")).Message);
            Assert.Throws<ArgumentException>(() => Host.Run("sw-targets"));
        }
    }
}
