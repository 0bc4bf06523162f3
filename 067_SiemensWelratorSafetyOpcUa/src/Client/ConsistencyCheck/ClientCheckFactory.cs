/*
 * Builds the consistency checks for a CPU's OPC UA consumers as lazily evaluated sequences of
 * IFOpcCheck objects. OnPostAttach registers five services by interface and name, and the private
 * properties resolve them whenever a check input is assembled. CreateFrameChecks yields four
 * CPU-wide checks, and only if the CPU has at least one consumer. CreateSingleConsumerChecks fills
 * one input with a consumer's data and chains the safety-data, non-safety-data and node-set checks
 * in that order. No check object is created until the caller enumerates a result, and enumerating
 * it again runs the iterators again and creates new check objects.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;

namespace Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck
{
    internal class ClientCheckFactory : AbstractDlc, IClientCheckFactory
    {
        #region Init
        /// <summary>
        /// Private, so no code outside this class can create an instance with new.
        /// </summary>
        private ClientCheckFactory() { }

        /// <summary>
        /// Registers each dependency under an interface type and a name. Each of the five private
        /// properties below resolves one of the interfaces registered here.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.Register<ICommandProcessor>(Dlcs.CommandProcessor);
            base.Register<IStructureCheckService>("Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService");
            base.Register<ICoreContext>(Dlcs.CoreContext);

            base.Register<IClientService>("Siemens.Welrator.Safety.OpcUa.Client.ClientService");
            base.Register<IClientModel>("Siemens.Welrator.Safety.OpcUa.Client.ClientModel");
        }
        #endregion

        #region Properties
        /// <summary>
        /// These are expression-bodied, so Resolve runs again on every read and nothing is cached.
        /// Each builder call in the methods below therefore does a fresh resolution.
        /// </summary>
        private IStructureCheckService StructureCheckService => base.Resolve<IStructureCheckService>();
        private ICommandProcessor CommandProcessor => base.Resolve<ICommandProcessor>();
        private ICoreContext CoreContext => base.Resolve<ICoreContext>();
        private IClientService ClientService => base.Resolve<IClientService>();
        private IClientModel ClientModel => base.Resolve<IClientModel>();
        #endregion

        #region OPC-Checks
        /// <summary>
        /// An iterator, so the consumer test and the creation of the checks happen only when the
        /// result is enumerated. With no consumers on the CPU the sequence is empty; otherwise it
        /// holds the four checks below in that order.
        /// </summary>
        public IEnumerable<IFOpcCheck> CreateFrameChecks(IFCpu fCpu)
        {
            //Check if cpu contains an opc-ua-consumers
            if (fCpu.FOpcUaConsumers().Any())
            {
                // One input object is shared by all four checks. It carries only CPU-wide data: no
                // consumer, name, mapping, structure or cache is set here.
                var input = CreateCheckInput().SetCommandProcessor(CommandProcessor).SetCoreContext(CoreContext).SetFCpu(fCpu).SetClientModel(ClientModel);

                yield return new InvalidCpuFamilyCheck(input);
                yield return new InvalidFirmwareVersionCheck(input);
                yield return new InvalidSafetySystemVersionCheck(input);
                yield return new InvalidConsumerModelCheck(input);
            }
        }

        /// <summary>
        /// This method is not an iterator, so the input is built as soon as it is called. The
        /// checks are still created only when the returned chain is enumerated. BaseData is set to
        /// the consumer itself, which the value checks cast back to IFOpcUaConsumer.
        /// </summary>
        public IEnumerable<IFOpcCheck> CreateSingleConsumerChecks(IFOpcUaConsumer consumer, IMappingDataMemberCache dataMemberCache)
        {
            var input = CreateCheckInput()
                       .SetFCpu(consumer.FCpu)
                       .SetBaseData(consumer)
                       .SetName(consumer.Name)
                       .SetDataMemberCache(dataMemberCache)
                       .SetCommandProcessor(CommandProcessor)
                       .SetCoreContext(CoreContext)
                       .SetOpcUaStructure(consumer.SafetyDataType)
                       .SetStructureCheckService(StructureCheckService)
                       .SetClientService(ClientService)
                       .SetClientModel(ClientModel);

            // The result lists the safety-data check first, then the non-safety-data check, then
            // every node-set check, all derived from this one input.
            return GetSafetyDataChecks(input, consumer.SafetyDataMapping)
                  .Concat(GetNonSafetyDataChecks(input, consumer.NonSafetyMapping))
                  .Concat(GetNodeSetChecks(input));
        }

        /// <summary>
        /// The two settings go to the object returned by Clone, not to the input passed in. Only
        /// the local parameter is reassigned, so the caller's variable still refers to the original
        /// input.
        /// </summary>
        private IEnumerable<IFOpcCheck> GetSafetyDataChecks(ICheckInput input, string mappingString)
        {
            input = input.Clone().SetIsFailsafe(true).SetMapping(mappingString);

            yield return new IsClientUdtValidAsSafetyData(input);
        }

        /// <summary>
        /// Receives the consumer's NonSafetyMapping string. Like the safety variant, it works on a
        /// Clone of the input and yields a single check.
        /// </summary>
        private IEnumerable<IFOpcCheck> GetNonSafetyDataChecks(ICheckInput input, string mappingString)
        {
            input = input.Clone().SetIsFailsafe(true).SetMapping(mappingString);

            yield return new IsClientUdtValidAsNonSafetyData(input);
        }

        /// <summary>
        /// Each call returns a new CheckInput, so the frame checks and the per-consumer checks
        /// never share an input object.
        /// </summary>
        private ICheckInput CreateCheckInput()
        {
            return new CheckInput();
        }

        /// <summary>
        /// Yields the node-set checks in a fixed order: subnode access-state checks, subnode
        /// value-state checks, value checks on the consumer, then the remaining checks. Every one
        /// receives the same input object passed in, not a clone.
        /// </summary>
        private IEnumerable<IFOpcCheck> GetNodeSetChecks(ICheckInput input)
        {
            // Access checks: each reports one provider subnode whose access state in the
            // consumer's provider status is not Success.
            yield return new ParametersAccessCheck(input);
            yield return new ProviderIDConfiguredAccessCheck(input);
            yield return new ProviderIDActiveAccessCheck(input);
            yield return new BaseIDConfiguredAccessCheck(input);
            yield return new BaseIDActiveAccessCheck(input);
            yield return new ProviderLevelAccessCheck(input);

            yield return new StructureSignatureAccessCheck(input);
            yield return new StructureSignatureVersionAccessCheck(input);
            yield return new StructureIdentifierAccessCheck(input);

            yield return new ProviderDelayAccessCheck(input);
            yield return new ServerImplementedAccessCheck(input);
            yield return new PubSubImplementedAccessCheck(input);

            // Value-state checks for the same subnodes. Each reports a value state that is neither
            // None nor Good.
            yield return new ProviderIDConfiguredValueStateCheck(input);
            yield return new ProviderIDActiveValueStateCheck(input);
            yield return new BaseIDConfiguredValueStateCheck(input);
            yield return new BaseIDActiveValueStateCheck(input);
            yield return new ProviderLevelValueStateCheck(input);

            yield return new StructureSignatureValueStateCheck(input);
            yield return new StructureSignatureVersionValueStateCheck(input);
            yield return new StructureIdentifierValueStateCheck(input);

            yield return new ProviderDelayValueStateCheck(input);
            yield return new ServerImplementedValueStateCheck(input);
            yield return new PubSubImplementedValueStateCheck(input);

            // Value checks read the consumer object itself rather than the provider status. For
            // example, SafetyProviderLevelValueCheck requires a level from 1 to 4.
            yield return new ProviderIdConfiguredValueCheck(input);
            yield return new ProviderIdActiveValueCheck(input);
            yield return new BaseIdConfiguredValueCheck(input);
            yield return new BaseIdActiveValueCheck(input);
            yield return new SafetyProviderLevelValueCheck(input);

            yield return new StructureSignatureValueCheck(input);
            yield return new StructureSignatureAutoValueCheck(input);
            yield return new StructureSignatureVersionValueCheck(input);
            yield return new StructureSignatureVersionAutoValueCheck(input);
            yield return new StructureIdentifierValueCheck(input);
            yield return new StructureIdentifierAutoValueCheck(input);

            yield return new ServerImplementedTrueMethodMissingCheck(input);
            yield return new ServerImplementedFalseMethodPresentCheck(input);
            yield return new PubSubImplementedValueCheck(input);
            yield return new PubSubImplementedAutoValueCheck(input);

            yield return new SafetyDataTypeIsNotAbstractCheck(input);
            yield return new DiagnosticNonSafetyDataTypeCheck(input);
            yield return new DiagnosticSafetyDataTypeCheck(input);
            yield return new ForbiddenUserBlockName(input);


            //Additional checks
            yield return new ConsumerLinksToOneListNodeCheck(input);
            yield return new ConsumerGlobalNamespaceNodeIdUniqueCheck(input);

            yield return new ConsumerCannotResolveObjectLinks(input);
        }
        #endregion
    }
}
