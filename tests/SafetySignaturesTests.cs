using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData;
using Siemens.Welrator.Safety.Core.SignatureService.InterfaceSignature;
using Siemens.Welrator.Safety.Interface.Common;
using Start;
using Xunit;

namespace Tests
{
    public class SafetySignaturesTests
    {
        const string Refused = "stops at InvalidOperationException: refused, the safety signature service does not attach: its assemblies' signature check stays in force (DllNotFoundException)";

        [Fact]
        public void ShsOfAnFCpuListsItsFModulesAndStopsAtTheSignatureServicesAssemblyCheck()
        {
            Assert.Equal(string.Join(Environment.NewLine, "PLC_1 F-CPU: PLC_1", "F-modules: F-DI_1, F-DQ_3", "SHS: " + Refused),
                Host.Run("safety-shs", "PLC_1=on", "F-DI_1", "DQ_2", "F-DQ_3"));
            Assert.Equal("PLC_2 F-CPU: stops at InvalidOperationException: the FOM makes no F-CPU of PLC_2", Host.Run("safety-shs", "PLC_2=off", "F-DI_1"));
        }

        [Fact]
        public void BlockSignaturesOfAnFBlockStopAtTheSignatureServiceAndAStandardBlockIsNoFBlock()
        {
            Assert.Equal(string.Join(Environment.NewLine, "OB4=Main: refused, a block is [F-]KIND NUMBER=NAME (KIND: FB, FC or DB)",
                "F-FB1=Safe_FB F-block: FFunctionBlock 'Safe_FB'", "F-FB1=Safe_FB interface signature: " + Refused, "F-FB1=Safe_FB CRC: " + Refused,
                "FC3=Std_FC F-block: none, the FOM makes no F-block of it", "F-FC5=Safe_FC F-block: FFunction 'Safe_FC'",
                "F-FC5=Safe_FC interface signature: " + Refused, "F-FC5=Safe_FC CRC: " + Refused),
                Host.Run("safety-block-signatures", "F-FB1=Safe_FB", "FC3=Std_FC", "OB4=Main", "F-FC5=Safe_FC"));
        }

        [Fact]
        public void BlockSignaturesOfAGlobalFDbTakeItAsTheSharedFDataBlockAndAStandardDbIsNoFBlock()
        {
            // A DB of no type block is global (the block factory's type): the shared F-DB builder takes it, not the array F-DB builder before it.
            Assert.Equal(string.Join(Environment.NewLine, "F-DB1=Safe_DB F-block: FSharedDataBlock 'Safe_DB'", "F-DB1=Safe_DB interface signature: " + Refused,
                "F-DB1=Safe_DB CRC: " + Refused, "DB2=Std_DB F-block: none, the FOM makes no F-block of it"),
                Host.Run("safety-block-signatures", "F-DB1=Safe_DB", "DB2=Std_DB"));
        }

        // Behind the service's check: the formulas its calculators run.

        [Fact]
        public void InterfaceSignatureChainsItsFragmentsFromZeroSoAChangedMemberChangesIt()
        {
            uint signature = InterfaceSignatureCalculator.Calculate(new[] { "Input", " ", "0", " ", "Start", " ", "Bool", " ", "false" });

            Assert.Equal(Crc32.Calc(Encoding.ASCII.GetBytes("Input 0 Start Bool false"), 0), signature);
            Assert.NotEqual(signature, InterfaceSignatureCalculator.Calculate(new[] { "Input", " ", "0", " ", "Stop", " ", "Bool", " ", "false" }));
        }

        [Fact]
        public void CrcFeedsValuesBigEndianIntoTheChainSoTheSeedAndTheValueBothChangeIt()
        {
            uint crc = Crc32.Calc(0x12345678u, 0x1u);

            Assert.Equal(Crc32.Calc(new byte[] { 0x12, 0x34, 0x56, 0x78 }, 0x1u), crc);
            Assert.NotEqual(crc, Crc32.Calc(0x12345678u, 0x2u));
            Assert.NotEqual(crc, Crc32.Calc(0x12345679u, 0x1u));
        }

        [Fact]
        public void ShsModuleScrambleTakesZeroToZeroWhichTheModuleMapsToOne()
        {
            Assert.Equal(0u, Scramble.CalcV13(0));
            Assert.NotEqual(Scramble.CalcV13(1), Scramble.CalcV13(2));
        }

        [Fact]
        public void KnowHowProtectedDataReadBackFromItsStoredFormHashesAsTheDataItEquals()
        {
            var converter = new KnowHowProtectedFunctionalSignatureStorageConverter();
            IKnowHowProtectedFunctionalSignatureData data = converter.CreateNew();
            data.ElementSignatureOfBlock = 0x1234u;
            data.DedicatedReferenceList.CheckSum = 7u;
            data.DedicatedReferenceList.AddFunctionalSignature("Main_DB1", 1u, 2u, "DBReadAccess");

            IKnowHowProtectedFunctionalSignatureData readBack = converter.Convert(converter.Convert(data));

            Assert.Equal(data, readBack);
            Assert.Single(new HashSet<IKnowHowProtectedFunctionalSignatureData> { data, readBack });
        }
    }
}
