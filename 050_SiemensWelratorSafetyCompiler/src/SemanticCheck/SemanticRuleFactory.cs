/*
 * Builds the lists of semantic rules that the safety compiler applies at each scope: program,
 * runtime group, block, post-block, data block, network, instruction and post-check.
 * RegisterServices binds interfaces to service identifiers or to an implementation type, and the
 * getters then Resolve those services and pass them into rule constructors. The program and block
 * lists also get rules from every ISemanticCheckExtension the product extender returns, appended
 * after the built-in rules. Every getter builds fresh rule instances on each call, so rule objects
 * are shared only within one list, as with the PinLogic in the instruction list.
 */
using System.Collections.Generic;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Network;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Post;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Rtg;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.SharedLogic;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using CheckAckOp = global::Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.F_ACK_OP.CheckAckOp;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    /// <summary>
    /// Register and Resolve used throughout are inherited from AbstractFactory; the class keeps no
    /// fields of its own.
    /// </summary>
    internal class SemanticRuleFactory : AbstractFactory, ISemanticRuleFactory
    {
        #region constructor

        /// <summary>
        /// No work happens here; the container is only handed to the base factory.
        /// </summary>
        public SemanticRuleFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        #endregion constructor

        /// <summary>
        /// Most bindings map an interface to a string identifier, mostly a Dlcs constant. The
        /// getters below rely on these bindings when they call Resolve.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<ILibraryDisplayVersionSerivce>(Dlcs.LibraryDisplayVersionSerivce);
            Register<IHardwareSignatureService>(Dlcs.FailsafeSignatureService);
            // This binding and the IProductExtender one use literal identifier strings rather than
            // Dlcs constants.
            Register<IFCpuInfo>("Siemens.Simatic.Hwcn.FHwcn.FEngineItf.FCpuInfo");
            Register<IHwcnBasicsFacade>(Dlcs.HwcnBasicsFacade);
            Register<IMacroInformationService>(Dlcs.CodeGeneratorService);
            // Unlike the others, this binding names a concrete implementation type instead of an
            // identifier string.
            Register<IUserInterfaceQualifierIdentifierFactory, UserQualifierIdentifierFactory>();
            Register<ISafetyClientService>(Dlcs.SafetyClientService);
            Register<IProductExtender>("Siemens.Simatic.Safety.Common.ProductExtender");
        }

        /// <summary>
        /// The CPU feeds only the rules that need it: the reserved block scope check and the
        /// runtime group count, through a RuntimegroupValues built from the same cpu. Five rules
        /// each receive the result of a separate Resolve of the library display version service.
        /// </summary>
        public IEnumerable<ISemanticRule> GetProgramSemanticRules(IFCpu cpu)
        {
            List<ISemanticRule> rules = new List<ISemanticRule>
            {
                new CheckForUnsupportedLibraryTypeDisplayVersion(Resolve<ILibraryDisplayVersionSerivce>()),
                new CheckForConflictWithFReservedBlkScope(cpu),
                new CheckRuntimegroupCount(new RuntimegroupValues(cpu)),
                new CheckCrc7(),
                new CheckModuleDataLength(),
                new CheckUnusedBlocks(),
                new CheckPrePostProcessingBlocks(),
                new CheckUncalledUnlockedBlocks(),
                new CheckForOutdatedHardwareSignatureBlocks(Resolve<IHardwareSignatureService>()),
                new CheckFComBlockDpDpIdParameterUnique(Resolve<ILibraryDisplayVersionSerivce>()),
                new CheckFComBlockLaddrParameterUnique(Resolve<ILibraryDisplayVersionSerivce>()),
                new CheckAckOpAckIdParameterUnique(Resolve<ILibraryDisplayVersionSerivce>()),
                new CheckAckOpAckInParameterUnique(Resolve<ILibraryDisplayVersionSerivce>()),
                new CheckForUsedIdbsWhosFfbIsUncalled(),
                new CheckAckOpUsesSeparateData()
            };

            // Extension rules go after the built-in ones, so the built-in order stays fixed
            // whatever extensions add.
            foreach (ISemanticCheckExtension extension in GetSemanticCheckExtensions())
            {
                rules.AddRange(extension.GetProgramSemanticRules());
            }

            return rules;
        }

        /// <summary>
        /// Runtime group rules take no services or CPU, so this list is the same four rules on
        /// every call.
        /// </summary>
        public IEnumerable<ISemanticRule> GetRtgSemanticRules()
        {
            return new List<ISemanticRule>
            {
                new CheckMainSafety(),
                new CheckFPBInterfaceFRestriction(),
                new CheckRtgCycleTimes(),
                new CheckCallChain()
            };
        }

        public IEnumerable<ISemanticRule> GetBlockSemanticRules(IFCpu cpu)
        {
            // The know-how factory is resolved once and used twice: for the general failsafe
            // know-how and for the address module know-how.
            IFailsafeKnowHowFactory factory = Resolve<IFailsafeKnowHowFactory>();
            IFailsafeKnowHow knowHow = factory.FailsafeKnowHow;

            Automation.ObjectFrame.ICoreObject coreObject = cpu.ExtractEncapsulatedCoreObject();
            // The address module know-how is derived from the CPU's encapsulated core object. It
            // is shared by CheckPeripheryChannelCompliance and CheckForbiddenFAccessToClockMarker.
            Safety.Interface.KnowHow.ModuleAddressHandling.IAddressModuleKnowHow addrModuleKnowHow = factory.GetAddressModuleKnowHow(coreObject);

            List<ISemanticRule> rules = new List<ISemanticRule>
            {
                new CheckFLanguage(knowHow),
                new CheckVariableNames(new UserQualifierHelper(Resolve<IUserInterfaceQualifierIdentifierFactory>())),
                new CheckStlNotAllowed(),
                new CheckNoStdMultiInstance(),
                new CheckFCOutputInitialisations(),
                new CheckAckGlInterface(),
                new CheckEmptyBlock(),
                new CheckDataAccessLimitations(),
                new CheckStandardMarkerAccess(),
                new CheckStandardGlobalAccess(),
                new CheckPeripheryChannelCompliance(addrModuleKnowHow),
                new CheckFComBlockIdbsUsedMultiple()
            };

            // The type library protection check is added only while the
            // IgnoreTypeLibraryKnowHowProtection developer setting is not active. Turning the
            // setting on drops just this one rule and leaves all others in place.
            if (!Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.IgnoreTypeLibraryKnowHowProtection))
            {
                rules.Add(new CheckTypeLibraryKnowHowProtectedBlocks());
            }

            // The rules from here on are appended after the optional protection check, so their
            // list positions shift by one depending on that setting.
            rules.Add(new CheckPeripheryAccessInMultibleRtgs(Resolve<IHwcnBasicsFacade>()));
            rules.Add(new CheckFDbAccessInMultibleRtgs());
            rules.Add(new CheckFBlockIdbsInMultibleRtgs());
            rules.Add(new CheckIdbAccessInMultibleRtgs());
            rules.Add(new CheckForbiddenFAccessToClockMarker(addrModuleKnowHow));
            rules.Add(new CheckCallByRefParamUsedDeep());
            rules.Add(new CheckGlobalAccessToCallerInstances());
            rules.Add(new CheckFComOnlyCalledInMainSafety());
            rules.Add(new CheckMaximumStructuredTypesCountCodeBlockExtension());
            rules.Add(new CheckInheritedObjectAccess());
            rules.Add(new CheckFbTemplateAccessNotAllowed());

            foreach (ISemanticCheckExtension extension in GetSemanticCheckExtensions())
            {
                rules.AddRange(extension.BlockSemanticCheckRules());
            }

            return rules;
        }

        /// <summary>
        /// Post-block rules form a separate fixed list of two, with no services or CPU.
        /// </summary>
        public IEnumerable<ISemanticRule> GetPostBlockSemanticRules()
        {
            return new List<ISemanticRule>()
            {
                new CheckMaxLocalData(),
                new CheckFComCalls()
            };
        }
        /// <summary>
        /// Data blocks reuse CheckVariableNames with a new UserQualifierHelper of their own. They
        /// take CheckMaximumStructuredTypesCount, while code blocks get the CodeBlockExtension
        /// variant.
        /// </summary>
        public IEnumerable<ISemanticRule> GetDataBlockSemanticRules()
        {
            return new List<ISemanticRule>()
            {
                new CheckVariableNames(new UserQualifierHelper(Resolve<IUserInterfaceQualifierIdentifierFactory>())),
                new CheckMaximumStructuredTypesCount()    
            };
        }

        /// <summary>
        /// Only CheckEnEnoNotAllowed needs a service, the macro information service also used by
        /// CheckWiringTypes.
        /// </summary>
        public IEnumerable<ISemanticRule> GetNetworkSemanticRules()
        {
            List<ISemanticRule> rules = new List<ISemanticRule>()
            {
                new CheckEnEnoNotAllowed(Resolve<IMacroInformationService>()),
                new CheckCommCallInJumpRange()
            };
           
            return rules;
        }

        public IEnumerable<ISemanticRule> GetInstructionSemanticRules()
        {
            // Failsafe know-how is resolved here separately from the block rules and is passed
            // only to CheckDataTypes.
            IFailsafeKnowHow knowHow = Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow;
            List<ISemanticRule> rules = new List<ISemanticRule>();

            // One PinLogic serves both CheckDataTypes and CheckArrayElementAccess. It has no
            // fields, so sharing it carries no state between them. Its IsConnectedToFPin returns
            // false only when a wiring of the current node matches a standard parameter name of
            // its call's SemanticCallInfo; nodes without an identifier, call nodes and nodes
            // without wirings yield true.
            PinLogic pinLogic = new PinLogic();
            rules.Add(new CheckCallRestrictions());
            rules.Add(new CheckOutParamToNoneCoded());
            // The resolver comes from IInterfaceCommonFactory and is created once, then handed to
            // CheckAccessToNoneCodedIdbParameter alone.
            IDataMemberResolver dataMemberResolver = Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver();
            rules.Add(new CheckAccessToNoneCodedIdbParameter(dataMemberResolver));
            rules.Add(new CheckMultiInstanceDataAccess());
            rules.Add(new CheckDataTypes(knowHow, pinLogic));
            rules.Add(new CheckWiringTypes(Resolve<IMacroInformationService>()));
            rules.Add(new CheckMoveWiringType());
            rules.Add(new CheckAllowedDataAreas());
            rules.Add(new CheckProperTypeAccess());
            rules.Add(new CheckProcessImageAccess());
            rules.Add(new CheckEdgeMarkerAccess());
            rules.Add(new CheckAccessToFcParameter());
            // CheckFComBlocks is the only instruction rule that needs both CPU info and the
            // library display version service.
            rules.Add(new CheckFComBlocks(Resolve<IFCpuInfo>(), Resolve<ILibraryDisplayVersionSerivce>()));
            rules.Add(new CheckFReceiveBlocks());
            rules.Add(new CheckFComDpWiring());
            rules.Add(new CheckCallByRefDuplicateParam());
            rules.Add(new CheckReintegration());
            rules.Add(new CheckParameterNames());
            rules.Add(new CheckInitializationBeforeRead());
            rules.Add(new CheckIdbAccessNoTRef());
            rules.Add(new CheckAckOp());
            rules.Add(new CheckGlobalAccessToLocal());
            rules.Add(new CheckAccessToCalledInstance());
            // The namespace qualification selects the CheckJumpRestrictions class from
            // Rules.Common.Instruction.
            rules.Add(new Rules.Common.Instruction.CheckJumpRestrictions());
            rules.Add(new CheckFlipFlop());
            rules.Add(new CheckAbsoluteAddressingOfStdDb());
            rules.Add(new CheckFIndexedArrayAccess());
            rules.Add(new CheckFReadFromArray());
            rules.Add(new CheckArrayElementAccess(pinLogic));

            return rules;
        }

        /// <summary>
        /// Two post-check rules each receive their own Resolve of the safety client service.
        /// </summary>
        public IEnumerable<ISemanticRule> GetPostCheckSemanticRules()
        {
            return new List<ISemanticRule>
            {
                new CheckUsedModules(Resolve<ISafetyClientService>()),
                new CheckUsedFCommunications(),
                new CheckTotalLocalData(),
                new CheckUnsupportedBaseIdFModule(Resolve<ISafetyClientService>()),
                new CheckUnsupportedBaseIdSsv()
            };
        }

        /// <summary>
        /// The product extender is queried anew on each call, so program and block rule lists each
        /// run their own extension lookup.
        /// </summary>
        private IEnumerable<ISemanticCheckExtension> GetSemanticCheckExtensions()
        {
            return Resolve<IProductExtender>().Get<ISemanticCheckExtension>(null);
        }
    }
}
