/*
 * Reads configuration and communication data back from uploaded byte blocks.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IPnDeviceSdbUploadStrategy
    {
        void InterpretConfigurationData(byte[] data);

        void InterpretCommunicationData(byte[] data);
    }
}
