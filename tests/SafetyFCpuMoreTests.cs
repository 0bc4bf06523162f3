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
    }
}
