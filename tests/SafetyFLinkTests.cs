/*
 * Runs the safety-flink job, which makes an F-CPU for each of two controllers and then a link
 * between them, sent by the first and received by the second. When both are F-capable, the job
 * stops where the link's block generation service cannot attach. When the receiver is not
 * F-capable, no link is made.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyFLinkTests
    {
        [Fact]
        public void FLinkMakesBothFCpusAndStopsWhereTheLinkServiceNeedsTheBlockGenerationBehindTheSignatureCheck()
        {
            string[] lines = Host.Run("safety-flink", "FLINK_1=on", "FLINK_2=on", "LINK1:UDT_1:200").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal("FLINK_1 F-CPU: FLINK_1", lines[0]);
            Assert.Equal("FLINK_2 F-CPU: FLINK_2", lines[1]);
            Assert.StartsWith("FLINK_1 sends LINK1: stops at InvalidOperationException: the F-link's block generation service does not attach: its assemblies' signature check stays in force (DllNotFoundException", lines[2]);
            Assert.StartsWith("FLINK_2 receives LINK1: stops at InvalidOperationException: the F-link's block generation service does not attach", lines[3]);
            // Neither side's communication was made, so there is no link to check.
            Assert.Equal("LINK1: no link to check, its communications were not made", lines[4]);
        }

        [Fact]
        public void FLinkIsRefusedWhenTheReceiverIsNotFCapable()
        {
            Assert.Equal(string.Join(Environment.NewLine, "FLINK_3 F-CPU: FLINK_3", "FLINK_4 F-CPU: stops at InvalidOperationException: the FOM makes no F-CPU of FLINK_4", "LINK1: no link, it needs two F-CPUs"),
                Host.Run("safety-flink", "FLINK_3=on", "FLINK_4=off", "LINK1:UDT_1:200"));
        }
    }
}
