/*
 * Tells the host which client-interface list types a CPU may offer and supplies the single safety
 * provider list type together with its resources. GetSupportedListTypes passes the host's
 * candidate list through GetSupportedListTypesForCpu. That method drops the safety provider type
 * unless the configuration object's target is a failsafe CPU with Compatible OPC UA feature
 * status. The injected failsafe object factory is required and does that CPU lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Client.Integration;
using Siemens.Welrator.Safety.OpcUa.Client.ProviderListType;
using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;
using Siemens.Welrator.Safety.OpcUa.Client.List;
using OpcUa.Itf.Interfaces.ListTypes;
using OpcUa.Itf.Interfaces.ProductExtension.Client;

namespace Siemens.Welrator.Safety.OpcUa.Client.List
{
    internal class OpcUaClientListTypeExtension : IOpcUaClientListTypeExtension
    {
        IFailsafeObjectFactory FailsafeObjectFactory { get; set; }

        public OpcUaClientListTypeExtension(IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
        }

        public bool GetSupportedListTypes(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData));
            }
            // Reads the candidates from the "ListTypes" key; the result is returned under
            // "SupportedListTypes" as a new list.
            List<IClientInterfaceListType> supportedListTypes = inputData["ListTypes"] as List<IClientInterfaceListType>;
            supportedListTypes = GetSupportedListTypesForCpu(inputData, supportedListTypes);
            outputData = new Dictionary<string, object>
            {
                { "SupportedListTypes", supportedListTypes.ToList() }
            };
            return true;
        }

        private List<IClientInterfaceListType> GetSupportedListTypesForCpu(IReadOnlyDictionary<string,object> inputData, List<IClientInterfaceListType> listTypes)
        {
            // The null-conditional operator yields null when the "ClientConfigurationObject" value
            // is not an ICoreObject.
            ICoreObject coreObject = (inputData["ClientConfigurationObject"] as ICoreObject)?.GetTarget();
            if (FailsafeObjectFactory.TryCreate<IFCpu>(coreObject, out IFCpu cpu))
            {
                if (!IsOpcUaSafetyCompatibleCpu(cpu))
                {
                    // Removal compares each entry with the singleton by reference. For example,
                    // [A, SafetyProvider] on an incompatible CPU becomes [A].
                    listTypes = listTypes.Where(x => x != SafetyProviderListType.Instance).ToList();
                }
            }
            else
            {
                // Anything that is not a failsafe CPU loses the safety provider type in the same
                // way.
                listTypes = listTypes.Where(x => x != SafetyProviderListType.Instance).ToList();
            }
            return listTypes;
        }

        /// <summary>
        /// Returns false for a null CPU and for any feature status other than Compatible.
        /// </summary>
        private bool IsOpcUaSafetyCompatibleCpu(IFCpu fcpu)
        {
            bool result = false;
            if (fcpu != null && fcpu.FOpcUaFeatureStatus() == FeatureStatus.Compatible)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A lazy iterator yielding only the singleton, cast through object. Enumerating it with a
        /// T the singleton does not implement throws InvalidCastException.
        /// </summary>
        public IEnumerable<T> GetListTypes<T>()
        {
            yield return (T)(object)SafetyProviderListType.Instance;
        }

        public IEnumerable<IClientInterfaceListTypeResources> GetResources()
        {
            yield return SafetyProviderListTypeResources.Instance;
        }

        /// <summary>
        /// Only OPC_UA_MethodGetHandleList and OPC_UA_MethodCall offer the safety provider list;
        /// every other block gets an empty collection.
        /// </summary>
        public ICollection<IClientInterfaceListType> GetListTypesForInstructionBlockSelectMethodList(Dictionary<string, object> inputData)
        {
            ICollection<IClientInterfaceListType> listTypes = new List<IClientInterfaceListType>();
            OpcUaInstructionBlockNames blockName = (OpcUaInstructionBlockNames)inputData["BlockName"];
            if (blockName == OpcUaInstructionBlockNames.OPC_UA_MethodGetHandleList || blockName == OpcUaInstructionBlockNames.OPC_UA_MethodCall)
            {
                listTypes.Add(SafetyProviderListType.Instance);
            }
            return listTypes;
        }
    }
}
