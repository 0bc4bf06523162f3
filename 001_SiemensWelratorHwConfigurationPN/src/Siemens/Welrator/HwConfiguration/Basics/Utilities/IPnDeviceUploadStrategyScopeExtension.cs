using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IPnDeviceUploadStrategyScopeExtension
    {
        void InterpretIOCRData(byte[] data);
    }
}
