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
        public void PrintOfTheFCpusSafetyProgramStopsAtTheContentExtractorWithoutAPrimaryProject()
        {
            Assert.Equal("Common.DocumentSelectionRequest: stops, a DLC the printing needs does not attach (no DLC 'Siemens.Welrator.Safety.Printing.FailsafeContentExtractor' in the Project context)",
                Host.Run("safety-print"));
            Assert.Equal("Common.Print: no target", Host.Run("safety-print", "Print"));
        }
    }
}
