using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyOpcUaTests
    {
        const string FrameStop = "frame checks: not run, the F-program holds no safety system version";

        /// <summary>The safety system version the F-activation sets, read from the safety know-how's knowledge base: installation data not in the tree.</summary>
        static void AssertVersionStop(string line)
        {
            Assert.StartsWith("safety system version: stops at DirectoryNotFoundException: ", line);
            Assert.EndsWith("Data/S7FP/BusinessLogic/KnowledgeBase'.", line);
        }

        [Fact]
        public void ProvidersAreCreatedOnTheFCpuTheCommandTargetGeneratesTheirBaseIdsAndTheCoreChecksShowTheMissingMapping()
        {
            string[] lines = Host.Run("safety-opcua-provider", "Provider_1=1", "Provider_2=7").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(new[]
            {
                "node set: Provider_1 ns=2;i=3, Provider_2 ns=2;i=12",
                "Provider_1 created: provider id 1, base id 00000000-0000-0000-0000-000000000000; Success, True, base id generated: True; providers on PLC_1: ns=2;i=3",
                "Provider_2 created: provider id 7, base id 00000000-0000-0000-0000-000000000000; Success, True, base id generated: True; providers on PLC_1: ns=2;i=3 ns=2;i=12",
                lines[3], FrameStop,
                "Provider_1 core checks: Error", "  S7FOPC_SafetyDataHasNoMapping",
                "Provider_2 core checks: Error", "  S7FOPC_SafetyDataHasNoMapping",
            }, lines);
            AssertVersionStop(lines[3]);
        }

        [Fact]
        public void ConsumersAreCreatedOfTheProvidersNodesAndTheSingleChecksReportTheNodeSetsFaults()
        {
            string[] lines = Host.Run("safety-opcua-consumer", "Provider_1=1").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(new[] { "server node set: Provider_1 ns=2;i=3", "Provider_1 consumer: of ns=2;i=3, provider id 1" }, lines.Take(2));
            AssertVersionStop(lines[2]);
            Assert.Equal(new[] { FrameStop, "Provider_1 single checks: passed False", "  S7FOPC_IsUdtIncompatibleToUaStructure" }, lines.Skip(3).Take(3));
            Assert.Equal("  S7FOPC_ConsumerCannotResolveObjectLinks", lines.Last());
        }

        [Fact]
        public void EachReasonTheSupportValidatorSetsIsTheOneTheFrameChecksRead()
        {
            // 067's SafetySupportValidator sets these; its InvalidCpuFamilyCheck and firmware and safety system version checks read the others.
            Assert.True(FeatureStatus.PlcTypeUnsupported.HasFlag(FeatureStatus.NotSupportedByCpuFamily));
            Assert.True(FeatureStatus.PlcFirmwareVersionUnsupported.HasFlag(FeatureStatus.NotSupportedByFirmwareVersion));
            Assert.True(FeatureStatus.SafetySystemVersionUnsupported.HasFlag(FeatureStatus.NotSupportedBySafetySystemVersion));
            Assert.False(FeatureStatus.PlcTypeUnsupported.HasFlag(FeatureStatus.NotSupportedByFirmwareVersion));
        }

        [Fact]
        public void AProviderWithoutItsIdIsRefused()
        {
            Assert.Equal("server node set: stops at ArgumentException: 'Provider_2' is no NAME=ID", Host.Run("safety-opcua-consumer", "Provider_1=1", "Provider_2"));
        }
    }
}
