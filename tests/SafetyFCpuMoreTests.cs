using Start;
using Xunit;

namespace Tests
{
    public class SafetyFCpuMoreTests
    {
        [Fact]
        public void FileLoadSignatureIsRefusedBehindTheSignatureServicesAssemblyCheck()
        {
            Assert.StartsWith("S7FP.GetCollectiveFailsafeSignature: refused, the safety signature service does not attach: its assemblies' signature check stays in force (DllNotFoundException",
                Host.Run("safety-fileload-signature", "GetCollectiveFailsafeSignature"));
            Assert.Equal("S7FP.GetFailsafeSignature: no target", Host.Run("safety-fileload-signature", "GetFailsafeSignature"));
        }

        [Fact]
        public void PrintOfTheFCpusSafetyProgramStopsAtTheSummarysFHardwarePrintClient()
        {
            Assert.Equal(string.Join(System.Environment.NewLine,
                "Common.DocumentSelectionRequest: Completed FailsafeInfo IncludeGotoTargets, SingleOmmittableSection, SingleNotOmmittableSection by FailsafeContentExtractor",
                "printed tree (IncludeGotoTargets, SingleOmmittableSection, SingleNotOmmittableSection):",
                "  FailsafeInfo of PLC_1",
                "    content: none",
                "    PrintingSummaryContent (title: no text)",
                "      content: none",
                "      (the summary's extraction stops at the F-hardware print client DLC Siemens.Welrator.Hwcn.FHwcn.FEngineItf.Printing.FHwcnPrintLogic: no class of the tree)",
                "      parts: none given for an object of the class PrintingSummaryContent"),
                Host.Run("safety-print"));
            Assert.Equal("Common.Print: no target", Host.Run("safety-print", "Print"));
        }
    }
}
