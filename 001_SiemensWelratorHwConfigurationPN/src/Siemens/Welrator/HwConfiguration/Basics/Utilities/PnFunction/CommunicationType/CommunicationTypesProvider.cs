/*
 * Collects the communication types an I-device interface offers, once, on the first read of
 * PossibleTypeElements. It adds the default type (CD) and then calls the multicast method on the
 * interface submodule, handing over the same dictionary so the answering extensions can add their
 * own types. IsValidType looks a type up in that cached dictionary. Without an interface submodule
 * the dictionary stays empty.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    /// <summary>
    /// The communication types an I-device interface offers: its own transfer areas (CD), and those its extensions
    /// add when asked by the multicast method "ProvideCommunicationTypeIfItsCase" (e.g. transfer module, F-PS).
    /// </summary>
    public class CommunicationTypesProvider : ICommunicationTypesProvider
    {
        private const string s_ProvideMethodName = "ProvideCommunicationTypeIfItsCase";
        private readonly ICommunicationDataType m_CommunicationDataType;
        private IDictionary<int, CommunicationClientData> m_PossibleTypeElements;

        public CommunicationTypesProvider(ICommunicationDataType communicationDataType)
        {
            m_CommunicationDataType = communicationDataType;
        }

        public IDictionary<int, CommunicationClientData> PossibleTypeElements
        {
            get
            {
                // Collected on the first read only, so every later read returns the same
                // dictionary, with whatever the extensions added to it.
                if (m_PossibleTypeElements == null)
                {
                    m_PossibleTypeElements = CollectTypes();
                }
                return m_PossibleTypeElements;
            }
        }

        public bool IsValidType(int communicationType) => PossibleTypeElements.ContainsKey(communicationType);

        private IDictionary<int, CommunicationClientData> CollectTypes()
        {
            var types = new Dictionary<int, CommunicationClientData>();
            IConfigBase interfaceSubmodule = m_CommunicationDataType?.InterfaceSubmodule;
            // With no request or no interface there is nothing to ask, so the result is empty and
            // IsValidType is false for every type.
            if (interfaceSubmodule == null)
            {
                return types;
            }
            // The default type goes in first, so the extensions see it; an extension that writes
            // the same key replaces it.
            types[CommunicationDataTypeFactory.DefaultCommunicationType] = new CommunicationClientData
            {
                Type = CommunicationDataTypeFactory.DefaultCommunicationType,
                TypeName = new MultiLanguageString("CD"),
                ConfigObjectType = interfaceSubmodule.HwcnBasicsFacade.GetCompatibleConfigObjectType("IDevice\\MDD_Virtual_PnSubmodule_1.0"),
                UserProjectable = true
            };
            IMethodData methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = s_ProvideMethodName;
            // The dictionary object itself is passed as the argument, so entries the called
            // methods add to it appear in the dictionary returned below.
            methodData.Arguments["CommunicationTypes"] = types;
            methodData.Arguments["VirtualModuleOrSubmodule"] = m_CommunicationDataType.VirtualModuleOrSubmodule;
            interfaceSubmodule.BaseActions.CallMethod(methodData);
            return types;
        }
    }
}
