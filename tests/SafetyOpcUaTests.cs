using System;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyOpcUaTests
    {
        const string FrameStop = "frame checks: stops at NullReferenceException: Object reference not set to an instance of an object";

        [Fact]
        public void ProvidersAreCreatedOnTheFCpuTheCommandTargetGeneratesTheirBaseIdsAndTheCoreChecksShowTheMissingMapping()
        {
            string[] lines = Host.Run("safety-opcua-provider", "Provider_1=1", "Provider_2=7").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(new[]
            {
                "node set: Provider_1 ns=2;i=3, Provider_2 ns=2;i=12",
                "Provider_1 created: provider id 1, base id 00000000-0000-0000-0000-000000000000; Success, True, base id generated: True; providers on PLC_1: ns=2;i=3",
                "Provider_2 created: provider id 7, base id 00000000-0000-0000-0000-000000000000; Success, True, base id generated: True; providers on PLC_1: ns=2;i=3 ns=2;i=12",
                FrameStop,
                "Provider_1 core checks: Error", "  S7FOPC_SafetyDataHasNoMapping",
                "Provider_2 core checks: Error", "  S7FOPC_SafetyDataHasNoMapping",
            }, lines);
        }

        [Fact]
        public void ConsumersAreCreatedOfTheProvidersNodesAndTheSingleChecksStopAtTheProgramFolder()
        {
            string result = Host.Run("safety-opcua-consumer", "Provider_1=1");

            Assert.Equal(string.Join(Environment.NewLine, "server node set: Provider_1 ns=2;i=3", "Provider_1 consumer: of ns=2;i=3, provider id 1", FrameStop,
                "Provider_1 single checks: stops at InvalidOperationException: No folder for type Siemens.Welrator.Safety.Interface.FOM.IProgramFolder found on Cpu"), result);
        }

        [Fact]
        public void AProviderWithoutItsIdIsRefused()
        {
            Assert.Equal("server node set: stops at ArgumentException: 'Provider_2' is no NAME=ID", Host.Run("safety-opcua-consumer", "Provider_1=1", "Provider_2"));
        }
    }
}
