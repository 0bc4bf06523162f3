// Stand-in for the host framework: the native crypto interop of the hardware configuration (password digests and compare).
namespace Siemens.Welrator.HwConfiguration.Basics.CsiInterop
{
    public class CsiInterop
    {
    }
}
