/*
 * Builds the consistency checks that run against a fail-safe CPU and its OPC UA providers, as
 * lazily evaluated sequences of IFOpcCheck. Each public method creates a fresh CheckInput and
 * fills it with the CPU, the provider data and the services the factory resolves. It then either
 * yields checks directly or concatenates per-area groups. The mapping groups clone that input, set
 * a fail-safe flag and look up a mapping. If the mapping resolves to a data member, the group
 * yields the shared default checks plus area-specific ones. If it does not, the group yields a
 * missing-data check instead.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck
{
   /// <summary>
   /// The services returned by the properties at the bottom come from the registrations in
   /// RegisterServices. They are resolved through the AbstractFactory base from the container given
   /// to the constructor.
   /// </summary>
   internal class ServerCheckFactory : AbstractFactory, IServerCheckFactory
   {
      #region Constructor

      public ServerCheckFactory(IServiceContainer serviceContainer)
          : base(serviceContainer) { }

      #endregion

      #region AbstractFactory

      /// <summary>
      /// Binds the three service interfaces this factory resolves to registration keys. Two keys
      /// come from Dlcs, and one is a literal type-name string.
      /// </summary>
      protected override void RegisterServices()
      {
         Register<ICommandProcessor>(Dlcs.CommandProcessor);
         // The literal must match the registered type name character for character, because
         // nothing here checks it at build time.
         Register<IStructureCheckService>("Siemens.Simatic.Safety.OpcUa.Base.ConsistencyCheck.StructureCheckService");
         Register<ICoreContext>(Dlcs.CoreContext);
      }

      #endregion

      /// <summary>
      /// This is an iterator, so FOpcUaProviders is only queried when the result is enumerated. A
      /// CPU with no OPC UA providers yields an empty sequence.
      /// </summary>
      public IEnumerable<IFOpcCheck> CreateFrameChecks(IFCpu fCpu)
      {
         if(fCpu.FOpcUaProviders().Any())
         {
            // All three frame checks receive this one input instance, which carries no provider
            // data because these checks concern the CPU as a whole.
            var baseInput = CreateCheckInput()
               .SetCommandProcessor(CommandProcessor)
               .SetCoreContext(CoreContext)
               .SetFCpu(fCpu);

            yield return new InvalidCpuFamilyCheck(baseInput);
            yield return new InvalidFirmwareVersionCheck(baseInput);
            yield return new InvalidSafetySystemVersionCheck(baseInput);
         }
      }

      /// <summary>
      /// The groups are concatenated lazily, so no group runs its mapping lookups until enumeration
      /// reaches it. The identity and node-set groups share this input as it is. Every mapping
      /// group clones it first, so a group's fail-safe flag, mapping and data member never leak
      /// into another group.
      /// </summary>
      public IEnumerable<IFOpcCheck> CreateSingleProviderChecks(IFCpu fCpu, IProviderData providerData, IMappingDataMemberCache dataMemberCache)
      {
         var input = CreateCheckInput()
            .SetFCpu(fCpu)
            .SetBaseData(providerData)
            .SetName(providerData.BrowseName)
            .SetDataMemberCache(dataMemberCache)
            .SetCommandProcessor(CommandProcessor)
            .SetCoreContext(CoreContext)
            .SetStructureCheckService(StructureCheckService);

         // For a provider whose safety data is mapped to a resolvable UDT and which has nothing
         // else mapped, the sequence holds 3 identity checks, 7 safety-data checks, 1 non-safety
         // check and 55 node-set checks. That is 66 checks.
         return GetProviderIdentityChecks(input)
            .Concat(GetSafetyDataChecks(input))
            .Concat(GetNonSafetyDataChecks(input))
            .Concat(InputSignalsDataChecks(input))
            .Concat(OutputSignalsChecks(input))
            .Concat(GetNodeSetChecks(input))
            .Concat(GetSafetyBaseIdChecks(input))
            .Concat(GetSafetyProviderIdChecks(input));
      }

      /// <summary>
      /// The input is set up in the same way as for the full run, but only the single
      /// structure-derivation check is yielded.
      /// </summary>
      public IEnumerable<IFOpcCheck> CreateImportOnlyChecks(IFCpu fCpu, IProviderData providerData, IMappingDataMemberCache dataMemberCache)
      {
         var input = CreateCheckInput()
            .SetFCpu(fCpu)
            .SetBaseData(providerData)
            .SetName(providerData.BrowseName)
            .SetDataMemberCache(dataMemberCache)
            .SetCommandProcessor(CommandProcessor)
            .SetCoreContext(CoreContext)
            .SetStructureCheckService(StructureCheckService);

         yield return new SafetyDataDerivedFromStructure(input);
      }

      /// <summary>
      /// These checks receive the unmodified provider input, so they see no mapping or data member.
      /// </summary>
      IEnumerable<IFOpcCheck> GetProviderIdentityChecks(ICheckInput input)
      {
         yield return new ProviderIdBaseIdShouldBeUniqueForAllNodes(input);
         yield return new ProviderBaseIdShouldBeGenerated(input);
         yield return new ProviderIdConfiguredBaseIdConfiguredShouldBeUniqueForAllNodes(input);
      }
      
      /// <summary>
      /// Yields 55 checks in a fixed order: 13 access checks, 11 value-state checks, 30 value
      /// checks, and the forbidden user-block-name check last. None of them gets a mapping or data
      /// member, because the input is not cloned or extended here.
      /// </summary>
      IEnumerable<IFOpcCheck> GetNodeSetChecks(ICheckInput input)
      {
         yield return new ObjectMappingAccessCheck(input);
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

         yield return new ProviderIdConfiguredValueCheck(input);
         yield return new ProviderIDConfiguredAutoValueCheck(input);
         yield return new ProviderIdActiveValueCheck(input);
         yield return new ProviderIdActiveAutoValueCheck(input);
         yield return new BaseIdConfiguredValueCheck(input);
         yield return new BaseIdConfiguredAutoValueCheck(input);
         yield return new BaseIdActiveValueCheck(input);
         yield return new BaseIdActiveAutoValueCheck(input);
         yield return new SafetyProviderLevelValueCheck(input);
         yield return new SafetyProviderLevelAutoValueCheck(input);
         yield return new StructureSignatureValueCheck(input);
         yield return new StructureSignatureAutoValueCheck(input);
         yield return new StructureSignatureVersionValueCheck(input);
         yield return new StructureSignatureVersionAutoValueCheck(input);
         yield return new StructureIdentifierValueCheck(input);
         yield return new ProviderNameTooLongCheck(input);
         yield return new StructureIdentifierValueTooLongCheck(input);
         yield return new StructureIdentifierValueIsEmptyCheck(input);
         yield return new StructureIdentifierAutoValueCheck(input);
         yield return new ProviderDelayAutoValueCheck(input);
         yield return new ServerImplementedValueCheck(input);
         yield return new ServerImplementedAutoValueCheck(input);
         yield return new ServerImplementedTrueMethodMissingCheck(input);
         yield return new ServerImplementedFalseMethodPresentCheck(input);
         yield return new PubSubImplementedValueCheck(input);
         yield return new PubSubImplementedAutoValueCheck(input);
         yield return new SafetyDataTypeIsNotAbstractCheck(input);
         yield return new SafetyDataHasNoValueCheck(input);
         yield return new DiagnosticNonSafetyDataTypeCheck(input);
         yield return new DiagnosticSafetyDataTypeCheck(input);

         yield return new ForbiddenUserBlockName(input);
      }

      /// <summary>
      /// Every mapping group below follows the same shape. No mapping yields nothing, a mapping
      /// whose member cannot be found yields IsLocalDataMissingCheck only, and a resolved member
      /// yields the default checks followed by the area-specific ones.
      /// </summary>
      IEnumerable<IFOpcCheck> OutputSignalsChecks(ICheckInput input)
      {
         // Output signals are treated as standard data, so OpcUaDefaultChecks picks the
         // standard-block check for them.
         input = input.Clone().SetIsFailsafe(false);
         if(input.ProviderData.ObjectMapping.TryGetOutputSignals(out string outputSignalsMapping))
         {
            // The result of SetMapping is not reassigned, so the checks below rely on this call
            // having set the mapping on this same clone.
            input.SetMapping(outputSignalsMapping);
            if(input.DataMemberCache.TryGetDataMember(outputSignalsMapping, out IFDataMember outputSignalsDataMember))
            {
               input.SetDataMember(outputSignalsDataMember);
               foreach(IFOpcCheck check in OpcUaDefaultChecks(input))
               {
                  yield return check;
               }

               yield return new OutputSignalsIsMappedToMatchingUdtCheck(input);
               // Only output signals get the write-protection check. The input-signal group has no
               // counterpart to it.
               yield return new IsLocalDataInWriteProtectedBlockCheck(input);
            }
            else
            {
               yield return new IsLocalDataMissingCheck(input);
            }
         }
      }

      IEnumerable<IFOpcCheck> InputSignalsDataChecks(ICheckInput input)
      {
         // Input signals are treated as fail-safe data, which is the reverse of output signals.
         input = input.Clone().SetIsFailsafe(true);
         if(input.ProviderData.ObjectMapping.TryGetInputSignals(out string inputSignalsMapping))
         {
            input.SetMapping(inputSignalsMapping);
            if(input.DataMemberCache.TryGetDataMember(inputSignalsMapping, out IFDataMember inputSignalsDataMember))
            {
               input.SetDataMember(inputSignalsDataMember);
               foreach(IFOpcCheck check in OpcUaDefaultChecks(input))
               {
                  yield return check;
               }

               yield return new InputSignalsIsMappedToMatchingUdtCheck(input);
            }
            else
            {
               yield return new IsLocalDataMissingCheck(input);
            }
         }
      }

      IEnumerable<IFOpcCheck> GetSafetyBaseIdChecks(ICheckInput input)
      {
         // The base ID mapping is checked as standard data.
         input = input.Clone().SetIsFailsafe(false);
         if(input.ProviderData.ObjectMapping.TryGetSafetyBaseIdMapping(out string mapping))
         {
            input.SetMapping(mapping);
            if(input.DataMemberCache.TryGetDataMember(mapping, out IFDataMember dataMember))
            {
               input.SetDataMember(dataMember);
               foreach(IFOpcCheck check in OpcUaDefaultChecks(input))
               {
                  yield return check;
               }

               yield return new IsLocalDataInvalidAsBaseIdCheck(input);
            }
            else
            {
               yield return new IsLocalDataMissingCheck(input);
            }
         }
      }

      IEnumerable<IFOpcCheck> GetSafetyProviderIdChecks(ICheckInput input)
      {
         // The provider ID mapping is checked as fail-safe data, unlike the base ID.
         input = input.Clone().SetIsFailsafe(true);
         if(input.ProviderData.ObjectMapping.TryGetSafetyProviderIdMapping(out string mapping))
         {
            input.SetMapping(mapping);
            if(input.DataMemberCache.TryGetDataMember(mapping, out IFDataMember dataMember))
            {
               input.SetDataMember(dataMember);
               foreach(IFOpcCheck check in OpcUaDefaultChecks(input))
               {
                  yield return check;
               }

               yield return new IdIsMappedToMatchingTypeCheck(input);
            }
            else
            {
               yield return new IsLocalDataMissingCheck(input);
            }
         }
      }

      IEnumerable<IFOpcCheck> GetNonSafetyDataChecks(ICheckInput input)
      {
         input = input.Clone().SetIsFailsafe(false);
         // This is the only group that also yields a check when no mapping exists at all, in the
         // else branch below.
         if(input.ProviderData.ObjectMapping.TryGetNonSafetyData(out string mapping))
         {
            input.SetMapping(mapping);
            if(input.DataMemberCache.TryGetDataMember(mapping, out IFDataMember dataMember))
            {
               input.SetDataMember(dataMember);
               foreach(IFOpcCheck check in OpcUaDefaultChecks(input))
               {
                  yield return check;
               }

               yield return new IsUaStructureInvalidAsNonSafetyDataCheck(input);
               yield return new IsNonSafetyUdtIncompatibleToUaStructure(input);
               yield return new NonSafetyDataPlaceholderHasMappingCheck(input);
            }
            else
            {
               yield return new IsLocalDataMissingCheck(input);
            }
         }
         else
         {
            // This runs when the provider has no non-safety mapping, so a custom non-safety type
            // without a mapping can be reported.
            yield return new NonSafetyDataCustomTypeHasNoMappingCheck(input);
         }
      }

      IEnumerable<IFOpcCheck> GetSafetyDataChecks(ICheckInput input)
      {
         // SafetyDataIsMapped is yielded before the mapping lookup, so it is produced even when no
         // safety-data mapping exists.
         input = input.Clone().SetIsFailsafe(true);

         yield return new SafetyDataIsMapped(input);

         if(input.ProviderData.ObjectMapping.TryGetSafetyData(out string mapping))
         {
            // The provider's declared SafetyDataType is attached as the OPC UA structure, so later
            // checks can compare the mapped UDT against it.
            input.SetMapping(mapping).SetOpcUaStructure(input.ProviderData.SafetyDataType);
            // A member that exists but is not a UDT is treated the same as a missing member and
            // yields IsLocalDataMissingCheck.
            if(input.DataMemberCache.TryGetDataMember(mapping, out IFDataMember dataMember) && dataMember.IsUdt)
            {
               input.SetDataMember(dataMember);

               // This check is yielded ahead of the default checks, unlike the area-specific
               // checks in the other groups.
               yield return new SafetyDataHasTooManyMappingsCheck(input);
               foreach(IFOpcCheck check in OpcUaDefaultChecks(input))
               {
                  yield return check;
               }
               yield return new IsUdtInvalidAsSafetyDataCheck(input);
               yield return new IsSafetyUdtIncompatibleToUaStructureCheck(input);
            }
            else
            {
               yield return new IsLocalDataMissingCheck(input);
            }
         }
      }

      /// <summary>
      /// Yields exactly three checks. The first depends on IsFailsafe: for input signals, where the
      /// flag is true, it is IsLocalDataOutsideFailsafeBlockCheck, and for output signals it is
      /// IsLocalDataOutsideStandardBlockCheck. The two accessibility checks follow.
      /// </summary>
      IEnumerable<IFOpcCheck> OpcUaDefaultChecks(ICheckInput input)
      {
         if(input.IsFailsafe)
         {
            yield return new IsLocalDataOutsideFailsafeBlockCheck(input);
         }
         else
         {
            yield return new IsLocalDataOutsideStandardBlockCheck(input);
         }

         yield return new IsMappedToAccessibleDbCheck(input);
         yield return new IsMappedToAccessibleDataMemberCheck(input);
      }

      /// <summary>
      /// A new instance is created on every call, so checks built by separate public calls never
      /// share input state.
      /// </summary>
      ICheckInput CreateCheckInput()
      {
         return new CheckInput();
      }

      /// <summary>
      /// Each read of these properties calls Resolve again, and the public methods read them while
      /// building the input.
      /// </summary>
      IStructureCheckService StructureCheckService => Resolve<IStructureCheckService>();

      ICommandProcessor CommandProcessor => Resolve<ICommandProcessor>();

      ICoreContext CoreContext => Resolve<ICoreContext>();
   }
}
