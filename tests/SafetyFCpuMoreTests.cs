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
        public void PrintOfTheControllersSafetyProgramStopsAtTheFOnlineDlc()
        {
            Assert.Equal("Common.DocumentSelectionRequest: stops, the safety objects of PLC_1 need a DLC that is out of the build (Cannot load dlc: Siemens.Welrator.Safety.Tia.OnlineService.FOnlineDlc)",
                Host.Run("safety-print"));
            Assert.Equal("Common.Print: no target", Host.Run("safety-print", "Print"));
        }
    }
}
