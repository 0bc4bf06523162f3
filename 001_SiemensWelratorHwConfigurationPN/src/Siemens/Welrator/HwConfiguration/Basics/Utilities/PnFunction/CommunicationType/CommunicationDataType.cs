/*
 * A request for an I-device interface's communication types. It holds the requester, the interface
 * submodule, the virtual module or submodule, and that object's communication type, all set once
 * in the constructor and read only afterwards.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    /// <summary>A request for the communication types of an I-device interface (see <see cref="CommunicationDataTypeFactory"/>).</summary>
    public class CommunicationDataType : ICommunicationDataType
    {
        /// <summary>
        /// Stores the arguments as given, without checks. CommunicationDataTypeFactory passes null
        /// for objects that are no IConfigBase.
        /// </summary>
        public CommunicationDataType(CommunicationTypeRequester requester, IConfigBase interfaceSubmodule, IConfigBase virtualModuleOrSubmodule, int communicationType)
        {
            Requester = requester;
            InterfaceSubmodule = interfaceSubmodule;
            VirtualModuleOrSubmodule = virtualModuleOrSubmodule;
            CommunicationType = communicationType;
        }

        public CommunicationTypeRequester Requester { get; }

        public IConfigBase InterfaceSubmodule { get; }

        public IConfigBase VirtualModuleOrSubmodule { get; }

        public int CommunicationType { get; }
    }
}
