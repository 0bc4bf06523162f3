using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    /// <summary>Makes the request for the communication types of an I-device interface.</summary>
    public class CommunicationDataTypeFactory
    {
        /// <summary>The communication type of the I-device's own transfer areas (CD), the one made when no other is asked for.</summary>
        public const int DefaultCommunicationType = 1;

        /// <summary>
        /// The request of the requester for the interface submodule (and the virtual module or submodule, or null); its
        /// communication type is the one of the virtual object ("AMCommunicationType"), else the default.
        /// </summary>
        public ICommunicationDataType GetCommunicationDataType(CommunicationTypeRequester requester, object interfaceSubmodule, object virtualModuleOrSubmodule)
        {
            IConfigBase virtualObject = virtualModuleOrSubmodule as IConfigBase;
            int communicationType = virtualObject == null
                ? DefaultCommunicationType
                : virtualObject.AttributeAccess.GetAnyAttribute("AMCommunicationType", new AttributeAccessCode(), DefaultCommunicationType);
            return new CommunicationDataType(requester, interfaceSubmodule as IConfigBase, virtualObject, communicationType);
        }
    }
}
