/*
 * Checks two safety jobs whose work stops where the signature service cannot attach: a file-load
 * signature request and the print of an F-CPU's safety program. Each expected text shows how far
 * the job gets. A command that names no target prints that instead of running.
 */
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
            // GetFailsafeSignature reports no target and never reaches the service.
            Assert.Equal("S7FP.GetFailsafeSignature: no target", Host.Run("safety-fileload-signature", "GetFailsafeSignature"));
        }

        [Fact]
        public void PrintOfTheFCpusSafetyProgramStopsAtTheSummarysSignatureService()
        {
            Assert.Equal(string.Join(System.Environment.NewLine,
                "Common.DocumentSelectionRequest: Completed FailsafeInfo IncludeGotoTargets, SingleOmmittableSection, SingleNotOmmittableSection by FailsafeContentExtractor",
                "printed tree (IncludeGotoTargets, SingleOmmittableSection, SingleNotOmmittableSection):",
                "  FailsafeInfo of PLC_1",
                "    content: none",
                "    PrintingSummaryContent (title: no text)",
                "      content: stops, the safety signature service does not attach: its assemblies' signature check stays in force (DllNotFoundException)",
                "      content: none",
                "      F-hardware print tree: Master Name=PLC_1",
                "      parts: none given for an object of the class PrintingSummaryContent"),
                Host.Run("safety-print"));
            // Naming the Print command gives "no target" rather than a printed tree.
            Assert.Equal("Common.Print: no target", Host.Run("safety-print", "Print"));
        }
    }
}
