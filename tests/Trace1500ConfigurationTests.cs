using System;
using System.Linq;
using Start;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class Trace1500ConfigurationTests
    {
        const string Speed = "signal=Speed@%MW10:Int";

        [Fact]
        public void ConfigJobWritesTheDeviceDataAndFindsNoErrorInAGoodConfiguration()
        {
            string output = Host.Run("trace-config", "standard", "Cfg1", Speed, "sample=OB1", "reduction=2", "duration=100");
            Assert.StartsWith("standard trace configuration Cfg1 of PLC_1: 1 signals" + Environment.NewLine
                + "device data: <PlcConfiguration version=\"2.2\" deviceSubtype=\"S71500\"><Recording><SampleEvent><Name>OB1</Name>", output);
            Assert.Contains("<Reduction value=\"2\" unit=\"Cycle\" /><Duration value=\"100\" unit=\"Sample\" useFullBuffer=\"False\" />", output);
            Assert.EndsWith("check: no errors", output);
        }

        [Fact]
        public void TheRulesReportWhatIsBrokenAndTheDevicesLimits()
        {
            // No signal, a reduction below 1, a duration below 2 samples.
            Assert.EndsWith(string.Join(Environment.NewLine, "check: 3 errors", "  (a message without text)", "  ReductionValueToSmall", "  DurationValueToSmall"),
                Host.Run("trace-config", "standard", "Cfg2", "reduction=0", "duration=1"));
            // The controller's MDD allows 16 signals a job.
            string[] seventeen = new[] { "standard", "Cfg3", "reduction=1" }.Concat(Enumerable.Range(0, 17).Select(i => $"signal=S{i}@%MW{2 * i}:Int")).ToArray();
            Assert.EndsWith("check: 1 errors" + Environment.NewLine + "  (a message without text)", Host.Run("trace-config", seventeen));
            // A long-term trace's folder that is not there.
            Assert.EndsWith(string.Join(Environment.NewLine, "check: 1 errors", "  Validation_LttFolderPathInvalidOrNotAccessible"),
                Host.Run("trace-config", "ltt", "Long1", Speed, "reduction=1", "folder=/no/such/folder"));
            Assert.Throws<ArgumentException>(() => Host.Run("trace-config", "standard", "Cfg4", "folder=/tmp"));
            // Signals of one bit (Bool, Bit) and of the time types have their sizes.
            Assert.EndsWith("check: no errors", Host.Run("trace-config", "standard", "Cfg5", "reduction=1",
                "signal=Run@%M0.0:Bool", "signal=B@%M1.0:Bit", "signal=Up@%MD4:Time", "signal=At@%MD8:Time_of_Day"));
        }

        [Fact]
        public void CompareJobComparesByTheComparerOfTheMode()
        {
            Assert.Equal("LttConfigurationComparer: L and L are equal, hash codes equal",
                Host.Run("trace-config-compare", "Ltt", "L", Speed, "reduction=2", "--", "L", Speed, "reduction=2"));
            Assert.Equal("StandardConfigurationComparer: A and A are different",
                Host.Run("trace-config-compare", "Standard", "A", Speed, "reduction=2", "--", "A", Speed, "reduction=3"));
            Assert.Equal("StandardConfigurationComparer: A and A are different",
                Host.Run("trace-config-compare", "Standard", "A", Speed, "--", "A", "signal=Speed@%MW12:Int"));
            // The sample events are compared by their maximum duration's text first, then by their durations.
            Assert.Equal("StandardConfigurationComparer: A and A are different",
                Host.Run("trace-config-compare", "Standard", "A", Speed, "duration=500", "--", "A", Speed, "duration=600"));
            Assert.Equal("StandardConfigurationComparer: A and A are equal, hash codes equal",
                Host.Run("trace-config-compare", "Standard", "A", "signal=Run@%M0.0:Bool", "--", "A", "signal=Run@%M0.0:Bool"));
            Assert.Equal("refused by the comparer provider: no comparer for compare mode 2",
                Host.Run("trace-config-compare", "2", "A", "reduction=1", "--", "A", "reduction=1"));
        }
    }
}
