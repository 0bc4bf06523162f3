using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    /// <summary>What a request for the communication types of an I-device interface is about.</summary>
    public interface ICommunicationDataType
    {
        /// <summary>Who asks.</summary>
        CommunicationTypeRequester Requester { get; }

        /// <summary>The I-device interface submodule.</summary>
        IConfigBase InterfaceSubmodule { get; }

        /// <summary>The virtual module or submodule the request is about, or null.</summary>
        IConfigBase VirtualModuleOrSubmodule { get; }

        /// <summary>The communication type of the virtual module or submodule, else the I-device's own transfer area type.</summary>
        int CommunicationType { get; }
    }
}
