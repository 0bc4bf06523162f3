using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IPnDeviceUploadStrategyScopeExtension
    {
        void InterpretIOCRData(byte[] data);

        /// <summary>Takes over the IOCR data the controller sent for the IO device's connector.</summary>
        void InterpretIOCRData(Siemens.Automation.ObjectFrame.ICoreObject ioDeviceConnector, byte[] record);
    }
}
