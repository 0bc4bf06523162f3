/*
 * Reads safety OPC UA provider and consumer settings and turns them into strings for printing,
 * with null meaning the value could not be found. Run the two Extract...Dynamic... collectors
 * first, once per set of plain trees. Their sets are then passed to the two DynamicFIDsConfigured
 * methods. The other extractors each take one provider or consumer and read the interface members
 * of its block instances by fixed names. Empty member values fall back to the type default through
 * GetEffectiveValue. Interface and list names are printed only when the referenced object's target
 * is the CPU passed in.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Base.Printing
{
    /// <summary>
    /// Holds no fields, so the same instance can serve any number of providers, consumers and CPUs.
    /// Each public method checks its own inputs and returns null instead of throwing when data is
    /// absent, so the report shows a gap.
    /// </summary>
    public class PrintDataExtractor
    {
        #region Extract Printing Data From OpcUaClient - Server

        /// <summary>
        /// Combines the dynamic providers listed in the server supplement of every plain tree. The
        /// HashSet keeps a provider that appears in several trees only once, and an empty list
        /// gives an empty set.
        /// </summary>
        internal HashSet<IFOpcUaProvider> ExtractDynamicProviders(List<IPlainTree> plainTrees)
        {
            HashSet<IFOpcUaProvider> dynamicProviders = new HashSet<IFOpcUaProvider>();
            // The supplements are produced lazily and are read only once, by the loop below.
            IEnumerable<Siemens.Welrator.Safety.OpcUa.Server.PlainTreeOpcSupplement> plainTreeSupplements = plainTrees.Select(p => p.GetServerSupplement());
            foreach (Siemens.Welrator.Safety.OpcUa.Server.PlainTreeOpcSupplement plainTreeSupplement in plainTreeSupplements)
            {
                dynamicProviders.AddRange(plainTreeSupplement.DynamicProviders);
            }

            return dynamicProviders;
        }

        /// <summary>
        /// Starts from the dynamic consumers in each tree's client supplement. It then adds CPU
        /// consumers outside every tree whose response instance has its SAFETY_BASE_ID member
        /// accessed by a standard code block.
        /// </summary>
        internal HashSet<IFOpcUaConsumer> ExtractDynamicConsumers(IFCpu fCpu, List<IPlainTree> plainTrees)
        {
            HashSet<IFOpcUaConsumer> dynamicConsumers = new HashSet<IFOpcUaConsumer>();
            IEnumerable<Siemens.Welrator.Safety.OpcUa.Client.PlainTreeOpcSupplement> plainTreeSupplements = plainTrees.Select(p => p.GetClientSupplement());
            foreach (Siemens.Welrator.Safety.OpcUa.Client.PlainTreeOpcSupplement plainTreeSupplement in plainTreeSupplements)
                dynamicConsumers.AddRange(plainTreeSupplement.DynamicConsumers);

            // special case - consumers outside the plain trees whose base ID is accessed by a standard block
            IEnumerable<IFOpcUaConsumer> consumersNotInPlainTrees = fCpu.FOpcUaConsumers().Except(dynamicConsumers);
            // The standard blocks are collected only when at least one consumer needs checking,
            // because walking the whole block folder and its ident managers is the costly part.
            if (consumersNotInPlainTrees.Any())
            {
                // BlocksDeep includes nested folders. Only blocks that are both standard and code
                // blocks are kept, since only those hold accesses that the ident manager can list.
                List<IOfflineBlockBase> stdBlocks = fCpu.ProgamBlockFolder.BlocksDeep.Where(
                    block => block is IStandardBlock && block is ICodeBlockBase).ToList();
                foreach (IFOpcUaConsumer consumer in consumersNotInPlainTrees)
                {
                    if (CheckBaseIdDynamicUseByStandard(consumer, stdBlocks))
                        dynamicConsumers.Add(consumer);
                }
            }

            return dynamicConsumers;
        }

        /// <summary>
        /// Returns true at the first standard block that has a global access to the consumer's
        /// response data block with member SAFETY_BASE_ID. A consumer without a response instance,
        /// or with no match, gives false.
        /// </summary>
        private bool CheckBaseIdDynamicUseByStandard(IFOpcUaConsumer consumer, List<IOfflineBlockBase> stdBlocks)
        {
            bool containsBaseId = false;

            if (consumer.HasResponseInstance)
            {
                // Both sides are compared as encapsulated core objects, so the response instance
                // wrapper and the ident's data block wrapper match when they wrap the same object.
                ICoreObject encapsulatedResponseInstance = consumer.ResponseInstance?.ExtractEncapsulatedCoreObject();
                foreach (IOfflineBlockBase block in stdBlocks)
                {
                    // The using block disposes the ident manager after each block, even when the
                    // method returns early from inside the loop.
                    using (IFailsafeIdentManager identManager = block.RegisterIdentManager(false))
                    {
                        foreach (Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper identWrapper in
                                identManager.GetIdentsByType(typeof(IGlobalAccess), true))
                        {
                            if (identWrapper != null && identWrapper.HasDataBlockBase)
                            {
                                ICoreObject encapsulatedInstance = identWrapper.DataBlockBase?.ExtractEncapsulatedCoreObject();
                                // A null response core object is excluded here, so it never counts
                                // as equal to a null data block from an ident.
                                if (encapsulatedResponseInstance != null && encapsulatedResponseInstance == encapsulatedInstance && identWrapper.HasMember)
                                {
                                    if (identWrapper.Member?.Name == "SAFETY_BASE_ID")
                                    {
                                        containsBaseId = true;
                                        return containsBaseId;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return containsBaseId;
        }

        /// <summary>
        /// Gives the server interface name only if the provider's interface targets this CPU. An
        /// interface that belongs to another CPU, or a null argument, yields null.
        /// </summary>
        public string ExtractProvider_ServerInterface(IFOpcUaProvider provider, IFObject cpu)
        {
            string serverInterfaceName = null;

            if (cpu != null && provider != null && provider.HasServerInterface && TryGetCoreObjectInsideCpu(provider.ServerInterface, cpu.ExtractEncapsulatedCoreObject()))
                serverInterfaceName = provider.ServerInterface?.GetName();

            return serverInterfaceName;
        }

        /// <summary>
        /// Gives "True" if the object mapping holds a safety base ID or provider ID, or if the
        /// provider is in the set from ExtractDynamicProviders. Otherwise it gives "False", and
        /// null when either argument is null.
        /// </summary>
        public string ExtractProvider_DynamicFIDsConfigured(IFOpcUaProvider provider, HashSet<IFOpcUaProvider> dynamicProviders)
        {
            string dynamicFIDsConfigured = null;

            if (provider != null && dynamicProviders != null)
            {
                dynamicFIDsConfigured = provider.ObjectMapping.HasSafetyBaseId ||
                                        provider.ObjectMapping.HasSafetyProviderId ||
                                        dynamicProviders.Contains(provider)
                                            ? "True"
                                            : "False";
            }

            return dynamicFIDsConfigured;
        }

        /// <summary>
        /// Gives "True" only when the base ID was not generated and either the mapping has no
        /// safety base ID or BaseId is set. A generated ID gives "False". So does a non-generated
        /// one whose mapping has a base ID while BaseId is unset.
        /// </summary>
        public string ExtractProvider_SafetyBaseIDConfiguredEditedManually(IFOpcUaProvider provider)
        {
            string safetyBaseIDConfiguredEditedManually = null;
            if (provider != null)
            {
                if (!(!provider.BaseIdIsGenerated &&
                     (!provider.ObjectMapping.HasSafetyBaseId ||
                      provider.BaseId != Guid.Empty)))
                    return "False";

                return "True";
            }
            return safetyBaseIDConfiguredEditedManually;
        }

        /// <summary>
        /// The instance name is returned only when the instance points back to this same provider.
        /// An instance owned by another provider gives null.
        /// </summary>
        public string ExtractProvider_ProviderIdbName(IFOpcUaProvider provider)
        {
            string providerIdbName = null;

            if (provider != null && provider.HasInstance)
            {
                IFOpcUaProviderInstance instance = provider.Instance;
                if (instance.HasProvider && provider == instance.Provider)
                    providerIdbName = instance?.Name;
            }

            return providerIdbName;
        }

        /// <summary>
        /// Formats the parameter name with the configured type ID in brackets. For example,
        /// parameter "Data" with type ID 5 gives "Data (5)".
        /// </summary>
        public string ExtractProvider_UaSafetyDataType(IFOpcUaProvider provider)
        {
            string providerUaSafetyDataType = null;
            if (provider != null && provider.SafetyDataType != null)
            {
                string parameterName = provider.SafetyDataType?.ParameterName;
                string typeId = provider.SafetyDataType?.ConfiguredTypeId.ToString();
                providerUaSafetyDataType = $"{parameterName} ({typeId})";
            }
            return providerUaSafetyDataType;
        }

        public string ExtractProvider_WelratorSafetyDataType(IFOpcUaProvider provider)
        {
            string welratorSafetyDataType = null;
            if (provider != null && provider.HasInstance && provider.Instance.HasSafetyDataUdt)
            {
                welratorSafetyDataType = provider.Instance.SafetyDataUdt?.Name;
            }

            return welratorSafetyDataType;
        }

        /// <summary>
        /// Reads the raw Value of udnPROVIDER_ID_SPI without the type-default fallback. So an empty
        /// value is returned as an empty string, not as the default.
        /// </summary>
        public string ExtractProvider_ProviderIDConfigured(IFOpcUaProvider provider)
        {
            string providerIDConfigured = null;
            if (provider != null && provider.HasInstance)
            {
                providerIDConfigured = provider.Instance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_PROVIDER").GetChildByNameOrDefault("udnPROVIDER_ID_SPI")?.Value;
            }
            return providerIDConfigured;
        }

        /// <summary>
        /// Builds the base ID from the four elements of audnBASE_ID_SPI. Each is parsed as a long
        /// and the array is turned into text by FromLongArray.
        /// </summary>
        public string ExtractProvider_BaseIDConfigured(IFOpcUaProvider provider)
        {
            string baseIdConfigured = null;
            if (provider != null && provider.HasInstance)
            {

                IFDataMember baseIdSpi = provider.Instance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_PROVIDER")?.GetChildByNameOrDefault("audnBASE_ID_SPI");
                if (baseIdSpi != null)
                {
                    List<IFDataMember> baseIdItems = baseIdSpi?.Children.ToList();
                    // Any element count other than four leaves the result null.
                    if (baseIdItems != null && baseIdItems.Count == 4)
                    {
                        bool areAllChildrenValid = true;
                        long[] longValues = baseIdItems.Select(item =>
                        {
                            long result = 0;
                            // An element whose effective value is empty or not a valid long sets
                            // the flag. The whole result is then dropped, so a half-read ID is
                            // never printed.
                            if (!TryGetEffectiveValue(item, out string itemValue) ||
                            !long.TryParse(itemValue, out result))
                                areAllChildrenValid = false;
                            return result;
                        }).ToArray();
                        if (areAllChildrenValid)
                            baseIdConfigured = longValues.FromLongArray().ToString();
                    }
                }
            }

            return baseIdConfigured;
        }

        /// <summary>
        /// Like the provider ID, the structure signature is the raw member Value, with no fallback
        /// to the type default.
        /// </summary>
        public string ExtractProvider_StructureSignature(IFOpcUaProvider provider)
        {
            string structureSignature = null;
            if (provider != null && provider.HasInstance)
            {
                structureSignature = provider.Instance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_PROVIDER").GetChildByNameOrDefault("udnSTRUCTURE_SIGNATURE")?.Value;
            }
            return structureSignature;
        }

        #endregion

        #region Extract Printing Data From OpcUaClient - Client

        /// <summary>
        /// Membership in the set from ExtractDynamicConsumers alone decides this. That set already
        /// includes consumers outside the plain trees whose base ID is used by standard code.
        /// </summary>
        public string ExtractConsumer_DynamicFIDsConfigured(IFOpcUaConsumer consumer, HashSet<IFOpcUaConsumer> dynamicConsumers)
        {
            string dynamicFIDsConfigured = null;
            if (consumer != null && dynamicConsumers != null)
            {
                dynamicFIDsConfigured = dynamicConsumers.Contains(consumer) ? "True" : "False";
            }
            return dynamicFIDsConfigured;
        }

        public string ExtractConsumer_UaSafetyDataType(IFOpcUaConsumer consumer)
        {
            string consumerUaSafetyDataType = null;
            if (consumer != null && consumer.SafetyDataType != null)
            {
                string parameterName = consumer.SafetyDataType?.ParameterName;
                string typeId = consumer.SafetyDataType?.ConfiguredTypeId.ToString();
                consumerUaSafetyDataType = $"{parameterName} ({typeId})";
            }
            return consumerUaSafetyDataType;
        }

        /// <summary>
        /// Uses the safety data UDT of the response instance, not the request instance, because the
        /// received data is described there.
        /// </summary>
        public string ExtractConsumer_WelratorSafetyDataType(IFOpcUaConsumer consumer)
        {
            string welratorSafetyDataType = null;
            if (consumer != null && consumer.HasResponseInstance && consumer.ResponseInstance.HasSafetyDataUdt)
            {
                welratorSafetyDataType = consumer.ResponseInstance.SafetyDataUdt?.Name;
            }

            return welratorSafetyDataType;
        }

        public string ExtractConsumer_ConsumerIdbName(IFOpcUaConsumer consumer)
        {
            string consumerIdbName = null;

            if (consumer != null && consumer.HasResponseInstance)
                consumerIdbName = consumer.ResponseInstance?.Name;

            return consumerIdbName;
        }

        /// <summary>
        /// The out value of TryGetEffectiveValue is kept whatever the call returns. An empty
        /// effective value therefore comes back as is, and null only when the member is missing.
        /// </summary>
        public string ExtractConsumer_ProviderIDConfigured(IFOpcUaConsumer consumer)
        {
            string providerIDConfigured = null;

            if (consumer != null && consumer.HasRequestInstance)
            {
                IFDataMember ProviderIDConfigured = consumer.RequestInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_REQUEST").GetChildByNameOrDefault("udnSAFETY_PROVIDER_ID_SPI");

                if (ProviderIDConfigured != null)
                    TryGetEffectiveValue(ProviderIDConfigured, out providerIDConfigured);
            }
            return providerIDConfigured;
        }

        /// <summary>
        /// Same four-element parse as the provider base ID, but read from audnSAFETY_BASE_ID_SPI of
        /// the consumer's request instance.
        /// </summary>
        public string ExtractConsumer_BaseIDConfigured(IFOpcUaConsumer consumer)
        {
            string baseIdConfigured = null;
            if (consumer != null && consumer.HasRequestInstance)
            {
                IFDataMember baseIdSpi = consumer.RequestInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_REQUEST")?.GetChildByNameOrDefault("audnSAFETY_BASE_ID_SPI");
                if (baseIdSpi != null)
                {
                    List<IFDataMember> baseIdItems = baseIdSpi?.Children.ToList();

                    if (baseIdItems != null && baseIdItems.Count == 4)
                    {
                        bool areAllChildrenValid = true;
                        long[] longValues = baseIdItems.Select(item =>
                        {
                            long result = 0;
                            if (!TryGetEffectiveValue(item, out string itemValue) ||
                                !long.TryParse(itemValue, out result))
                                areAllChildrenValid = false;
                            return result;
                        }).ToArray();
                        if (areAllChildrenValid)
                            baseIdConfigured = longValues.FromLongArray().ToString();
                    }
                }
            }
            return baseIdConfigured;
        }

        public string ExtractConsumer_ConsumerIDConfigured(IFOpcUaConsumer consumer)
        {
            string consumerIDConfigured = null;
            if (consumer != null && consumer.HasRequestInstance)
            {
                IFDataMember ConsumerIDConfigured = consumer.RequestInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_REQUEST").GetChildByNameOrDefault("udnSAFETY_CONSUMER_ID_SPI");

                if (ConsumerIDConfigured != null)
                    TryGetEffectiveValue(ConsumerIDConfigured, out consumerIDConfigured);
            }
            return consumerIDConfigured;
        }

        /// <summary>
        /// Parses the stored level code as uint and maps it through GetProviderLevel. Text that is
        /// not a uint gives null, and a number with no mapping gives "0".
        /// </summary>
        public string ExtractConsumer_ProviderLevel(IFOpcUaConsumer consumer)
        {
            string providerLevel = null;
            if (consumer != null && consumer.HasResponseInstance)
            {
                IFDataMember providerLevelSpi = consumer.ResponseInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_RESPONSE").GetChildByNameOrDefault("udnSAFETY_PROVIDER_LEVEL_SPI");
                if (providerLevelSpi != null && TryGetEffectiveValue(providerLevelSpi, out string providerLevelValue))
                {
                    if (uint.TryParse(providerLevelValue, out uint providerLevelInt))
                    {
                        providerLevel = GetProviderLevel(providerLevelInt).ToString();
                    }
                }
            }
            return providerLevel;
        }

        /// <summary>
        /// Reads the effective structure signature from the response block. As with the IDs, an
        /// empty effective value is returned rather than turned into null.
        /// </summary>
        public string ExtractConsumer_StructureSignature(IFOpcUaConsumer consumer)
        {
            string structureSignature = null;
            if (consumer != null && consumer.HasResponseInstance)
            {
                IFDataMember providerLevelSpi = consumer.ResponseInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_RESPONSE").GetChildByNameOrDefault("udnSAFETY_STRUCTURE_SIGNATURE_SPI");

                if (providerLevelSpi != null)
                    TryGetEffectiveValue(providerLevelSpi, out structureSignature);
            }
            return structureSignature;
        }

        /// <summary>
        /// The stored watchdog value is read as seconds and printed in milliseconds. For example,
        /// "3" becomes 3 * 1000 = 3000 and prints "3000". Text that is not a uint gives null.
        /// </summary>
        public string ExtractConsumer_ConsumerTimeout(IFOpcUaConsumer consumer)
        {
            string consumerTimeoutInMs = null;
            if (consumer != null && consumer.HasResponseInstance)
            {
                IFDataMember ConsumerTimeout = consumer.ResponseInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_RESPONSE").GetChildByNameOrDefault("dnWATCHDOG_TIMEOUT_SPI");
                if (ConsumerTimeout != null && TryGetEffectiveValue(ConsumerTimeout, out string consumerTimeoutInS))
                {
                    if (uint.TryParse(consumerTimeoutInS, out uint uConsumerTimeoutInS))
                    {
                        uint timeoutInMs = uConsumerTimeoutInS * 1000;
                        consumerTimeoutInMs = timeoutInMs.ToString();
                    }
                }
            }
            return consumerTimeoutInMs;
        }

        /// <summary>
        /// Boolean.TryParse accepts "true" or "false" in any case, so the printed value is always
        /// "True" or "False". Other text, such as "1", gives null.
        /// </summary>
        public string ExtractConsumer_OperatorAckNecessary(IFOpcUaConsumer consumer)
        {
            string successValues=null;
            if (consumer != null && consumer.HasResponseInstance)
            {
                IFDataMember operatorAck = consumer.ResponseInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_RESPONSE").GetChildByNameOrDefault("bSAFETY_OA_NEC_SPI");
                if (operatorAck != null && TryGetEffectiveValue(operatorAck, out string operatorAckValue))
                {
                    if (Boolean.TryParse(operatorAckValue, out bool operator_Ack_Value))
                    {
                        successValues = operator_Ack_Value.ToString();
                    }
                }
            }
            return successValues;
        }

        /// <summary>
        /// The stored value is read as milliseconds and printed in whole minutes. Integer division
        /// truncates, so 150000 / 60000 prints "2" and anything under 60000 prints "0".
        /// </summary>
        public string ExtractConsumer_ErrorIntervalLimit(IFOpcUaConsumer consumer)
        {
            string errorIntervalLimitMin = null;
            if (consumer != null && consumer.HasResponseInstance)
            {
                IFDataMember errorIntervalLimit = consumer.ResponseInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("F_OPC_UA_CONSUMER_RESPONSE").GetChildByNameOrDefault("dnERROR_INTERVAL_LIMIT_SPI");
                if (errorIntervalLimit != null && TryGetEffectiveValue(errorIntervalLimit, out string errorIntervalLimitMs))
                {
                    if (uint.TryParse(errorIntervalLimitMs, out uint uErrorIntervalLimit))
                    {
                        uint errorIntervalLimitinMin = uErrorIntervalLimit / 60000;
                        errorIntervalLimitMin = errorIntervalLimitinMin.ToString();
                    }
                }
            }
            return errorIntervalLimitMin;
        }

        /// <summary>
        /// A null consumer or a missing interface reaches TryGetCoreObjectInsideCpu as null and
        /// gives null. An interface whose target is another CPU gives null too.
        /// </summary>
        public string ExtractConsumer_ClientInterface(IFOpcUaConsumer consumer, IFObject cpu)
        {
            string clientInterfaceName = null;
            if (TryGetCoreObjectInsideCpu(consumer?.ClientInterface, cpu.ExtractEncapsulatedCoreObject()))
                clientInterfaceName = consumer?.ClientInterface?.GetName();

            return clientInterfaceName;
        }

        /// <summary>
        /// Works like ExtractConsumer_ClientInterface, but for the consumer's list object.
        /// </summary>
        public string ExtractConsumer_ListName(IFOpcUaConsumer consumer, IFObject cpu)
        {
            string listName = null;
            if (TryGetCoreObjectInsideCpu(consumer?.List, cpu.ExtractEncapsulatedCoreObject()))
                listName = consumer?.List?.GetName();
            return listName;
        }

        /// <summary>
        /// Maps each child name of the PASS_VALUES member to its effective value, or "---" when
        /// that is empty. The result is empty, never null, when there is no consumer, response
        /// instance or member.
        /// </summary>
        public Dictionary<string, string> ExtractConsumer_PassValues(IFOpcUaConsumer consumer)
        {
            Dictionary<string, string> passValues = new Dictionary<string, string>();

            if (consumer != null && consumer.HasResponseInstance)
            {
                IFDataMember passValue = consumer.ResponseInstance?.FBlock?.BlockInterface?.GetChildByNameOrDefault("PASS_VALUES");
                if (passValue != null)
                {
                    List<IFDataMember> passValues_Children = passValue?.Children.ToList();
                    if (passValues_Children != null)
                    {
                        foreach (IFDataMember child in passValues_Children)
                        {
                            string value = "---";

                            if (TryGetEffectiveValue(child, out string childValue))
                                value = childValue;

                            // Dictionary.Add throws if two children have the same name, so names
                            // are expected to be unique within PASS_VALUES.
                            passValues.Add(child.Name, value);
                        }
                    }
                }
            }

            return passValues;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Succeeds only when the effective value has text. Null and empty are treated alike, so
        /// callers can keep their default.
        /// </summary>
        private bool TryGetEffectiveValue(IFDataMember member, out string value)
        {
            value = GetEffectiveValue(member);
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// An empty stored Value means the member was never set, so the type default is used in its
        /// place.
        /// </summary>
        private string GetEffectiveValue(IFDataMember member)
        {
            string value = member.Value;
            if (value.Length == 0)
                value = member.TypeDefaultValue;
            return value;
        }

        /// <summary>
        /// Turns a stored 32-bit level code into a level from 1 to 4 by exact match. Any other code
        /// gives 0.
        /// </summary>
        private uint GetProviderLevel(uint providerLevelEncoded)
        {
            switch (providerLevelEncoded)
            {
                case 294725761u:
                    return 1;
                case 1685866068u:
                    return 2;
                case 3735723502u:
                    return 3;
                case 2873619259u:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Compares the object's target with the CPU by object identity. A null object, or a null
        /// target, always gives false.
        /// </summary>
        private bool TryGetCoreObjectInsideCpu(ICoreObject coreObject, ICoreObject cpuCoreObject)
        {
            bool isInsideCpu = false;
            ICoreObject target = coreObject?.GetTarget();
            if (target != null && target == cpuCoreObject)
                isInsideCpu = true;
            return isInsideCpu;
        }

        #endregion
    }
}
