/*
 * Builds the syntax-check rules for a code block, handing each one out as a delegate that
 * constructs the rule when it is invoked. RegisterServices binds the service interfaces the rule
 * constructors need, either to named services from the Dlcs alias or to concrete factory types,
 * and every Resolve call in the Create methods relies on those bindings. GetSyntaxCheckRules
 * captures the per-check context objects in lambdas, so no rule is constructed and no service is
 * resolved until a caller runs a delegate. Each private Create method passes one rule the part of
 * that context and the resolved services it uses. A few Create methods first derive an extra
 * input, such as the ENO-enabled macro set or the current block type.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Dlcs=Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck
{
    /// <summary>
    /// Gets service registration and Resolve from AbstractFactory and publishes the rule list
    /// through ISyntaxCheckFactory; it declares no fields, so every input a rule sees comes either
    /// from the call to GetSyntaxCheckRules or from the container.
    /// </summary>
    class SyntaxCheckFactory : AbstractFactory, ISyntaxCheckFactory
    {
        /// <summary>
        /// Only hands the container to the base factory, which Resolve later uses to look up the
        /// services bound in RegisterServices.
        /// </summary>
        public SyntaxCheckFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// Makes seven bindings: five interfaces map to named service constants from Dlcs, and two
        /// map to concrete classes through the two-type overload; a Create method that resolves an
        /// interface missing here gets nothing usable from the container.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IHwcnInfo>(Dlcs.GlobalHwcnInfoService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<ILibraryDisplayVersionSerivce>(Dlcs.LibraryDisplayVersionSerivce);
            // The two-type overload binds an interface to an implementation class instead of a
            // named service; whether each Resolve returns a new or a shared instance is decided by
            // AbstractFactory.
            Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            Register<IBlCommonFactory,BlCommonFactory>();
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            // The code generator service supplies macro information, and only CreateRuleEnEno
            // resolves it, and only for a CPU whose type information reports IsPlus.
            Register<IMacroInformationService>(Dlcs.CodeGeneratorService);
        }
        
        /// <summary>
        /// Returns 33 factories, one per rule, in a fixed order; the caller chooses when and
        /// whether to invoke each one, so a rule the caller never needs costs nothing to set up.
        /// </summary>
        public IEnumerable<System.Func<ISyntaxCheckRule>> GetSyntaxCheckRules(IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper,
            ICheckOperand checkOperand,
            IIdentManagerExternal identManagerExternal,
            IFCpu fCpu,
            IIdentification identification)
        {
            // Each lambda closes over the arguments, so invoking a delegate later uses the objects
            // as they are at that moment, and invoking the same delegate twice yields two separate
            // rule instances; a null argument only surfaces when a delegate that dereferences it
            // runs, such as fCpu in CreateRuleEnEno.
            return new List<System.Func<ISyntaxCheckRule>>
            {
                () => CreateRuleEnEno(feedbackContext, checkOperand, fCpu),
                () => CreateRuleSlice(feedbackContext, identWrapper),
                () => CreateRulePinWiring(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleArrayElements(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleGlobalAccessInvalidParameterAddressing(feedbackContext, identWrapper),
                () => CreateRuleMultiInstanceGlobalDbAccess(feedbackContext, identWrapper),
                () => CreateRuleUserDb(feedbackContext, identWrapper),
                () => CreateRuleGlobalDb(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleFInstanceDb(feedbackContext, identWrapper),
                () => CreateRuleInvalidGlobalDb(feedbackContext, identWrapper),
                () => CreateRuleAccessToNotCodedParameterViaGlobalScope(feedbackContext, checkOperand, identWrapper, identManagerExternal),
                () => CreateRuleFcPartiallyQualifiedAccess(feedbackContext, identWrapper, checkOperand, identManagerExternal),
                () => CreateRuleClockMemoryByte(feedbackContext, identWrapper, checkOperand, identification, identManagerExternal, fCpu),
                () => CreateRuleCheckNegPosFlipFlopParameter(feedbackContext, identWrapper, checkOperand),
                () => CreateRulePeripheryDirectAccess(feedbackContext, identWrapper),
                () => CreateRulePaaGarnovio(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleAddressChannelCompliant(feedbackContext, identWrapper, fCpu),
                () => CreateRuleMultiInstanceInterfaceAccess(feedbackContext, identWrapper),
                () => CreateRuleAccessToNotCodedParameterViaLocalScope(feedbackContext, checkOperand, identWrapper, identManagerExternal),
                () => CreateRuleOperandAndMerker(feedbackContext, identWrapper, checkOperand, fCpu, identManagerExternal),
                () => CreateRuleLocalReadWrite(feedbackContext, identWrapper, checkOperand, identManagerExternal),
                () => CreateRuleMultiInstanceDataAccess(feedbackContext, identWrapper),
                () => CreateRuleFCommunicationDb(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleSendS7RcvS7(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleInOutFlipFlop(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleSCoilRCoil(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleMoveDataType(feedbackContext, checkOperand, identManagerExternal),
                () => CreateRuleFAckOp(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleSendDpRcvDp(feedbackContext, identWrapper, checkOperand, fCpu, identManagerExternal),
                () => CreateRuleReadFromArray(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleForbiddenCallsOfSystemBlocks(feedbackContext, identWrapper),
                () => CreateRuleNContactPContact(feedbackContext, identWrapper, checkOperand),
                () => CreateRuleAccessToDpDpId(feedbackContext, identWrapper, fCpu)
            };
        }

        /// <summary>
        /// The rule learns which macros may drive ENO from the CPU type: a Plus CPU gets the set
        /// reported by the macro service, any other CPU gets an empty set, so the rule is given no
        /// ENO-enabled macros at all.
        /// </summary>
        ISyntaxCheckRule CreateRuleEnEno(IFeedbackContext feedbackContext, ICheckOperand checkOperand, IFCpu fCpu)
        {
            // The conditional means the macro service is resolved only on the Plus branch; for
            // example, with IsPlus false the container is never consulted and a fresh empty
            // HashSet is passed on.
            HashSet<GateDataTypeData> enoEnabledMacros =
                fCpu.TypeInformation.IsPlus ?
                Resolve<IMacroInformationService>().GetEnoEnabledMacros() :
                new HashSet<GateDataTypeData>();
            // This constructor takes checkOperand before feedbackContext, unlike most rules here,
            // where the feedback context comes first.
            return new SyntaxCheckRuleEnEnoRestriction(checkOperand, feedbackContext, enoEnabledMacros);
        }
        
        ISyntaxCheckRule CreateRuleSlice(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            // Slice receives the ident wrapper ahead of the feedback context; the two parameters
            // have different types, so the compiler rejects a swapped order.
            return new SyntaxCheckRuleSlice(identWrapper, feedbackContext);
        }

        ISyntaxCheckRule CreateRulePinWiring(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,  ICheckOperand checkOperand)
        {
            return new SyntaxCheckRulePinWiring(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleArrayElements(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleArrayElements(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleGlobalAccessInvalidParameterAddressing(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRuleGlobalAccessInvalidParameterAddressing(feedbackContext, identWrapper);
        }

        ISyntaxCheckRule CreateRuleMultiInstanceGlobalDbAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRuleMultiInstanceGlobalDbAccess(feedbackContext, identWrapper);
        }

        /// <summary>
        /// This is the first of eight rules that resolve IFailsafeKnowHowFactory at construction;
        /// the others are GlobalDb, FInstanceDb, InvalidGlobalDb, both not-coded-parameter rules,
        /// ClockMemoryByte and AddressChannelCompliant.
        /// </summary>
        ISyntaxCheckRule CreateRuleUserDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRuleUserDb(feedbackContext, identWrapper, Resolve<IFailsafeKnowHowFactory>());
        }

        ISyntaxCheckRule CreateRuleGlobalDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleGlobalDb(feedbackContext, identWrapper, checkOperand
                                               , Resolve<IFailsafeKnowHowFactory>());
        }

        ISyntaxCheckRule CreateRuleFInstanceDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            // The F-instance DB rule needs both the failsafe object factory and the know-how
            // factory, resolved separately on each invocation of its delegate.
            return new SyntaxCheckRuleFInstanceDb(feedbackContext, identWrapper, Resolve<IFailsafeObjectFactory>(), Resolve<IFailsafeKnowHowFactory>());
        }

        ISyntaxCheckRule CreateRuleInvalidGlobalDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRuleInvalidGlobalDb(feedbackContext, identWrapper, Resolve<IFailsafeKnowHowFactory>());
        }

        /// <summary>
        /// The parameter order of this method (checkOperand before identWrapper) differs from the
        /// rule constructor's order (identWrapper before checkOperand); keep the delegate call and
        /// this signature in step when editing, since the types alone keep the two calls
        /// consistent.
        /// </summary>
        ISyntaxCheckRule CreateRuleAccessToNotCodedParameterViaGlobalScope(IFeedbackContext feedbackContext, ICheckOperand checkOperand, IIdentWrapper identWrapper,IIdentManagerExternal identManagerExternal)
        {
            return new SyntaxCheckRuleAccessToNotCodedParameterViaGlobalScope(feedbackContext, identWrapper, checkOperand, Resolve<IFailsafeObjectFactory>(), identManagerExternal, Resolve<IFailsafeKnowHowFactory>());
        }

        /// <summary>
        /// Unlike the not-coded-parameter rules, this one gets the ident manager but no resolved
        /// failsafe factories.
        /// </summary>
        ISyntaxCheckRule CreateRuleFcPartiallyQualifiedAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand,IIdentManagerExternal identManagerExternal)
        {
            return new SyntaxCheckRuleFcPartiallyQualifiedAccess(feedbackContext, identWrapper, checkOperand, identManagerExternal);
        }

        /// <summary>
        /// Needs the widest context of all the rules: the identification, the CPU, hardware
        /// configuration info and the know-how factory.
        /// </summary>
        ISyntaxCheckRule CreateRuleClockMemoryByte(IFeedbackContext feedbackContext,
            IIdentWrapper identWrapper,
            ICheckOperand checkOperand,
            IIdentification identification,
            IIdentManagerExternal identManagerExternal,
            IFCpu fCpu)
        {
            // The rule is given the ident manager's context object instead of the manager itself,
            // so the ExternalContext chain is dereferenced when the delegate runs, not when
            // GetSyntaxCheckRules is called.
            return new SyntaxCheckRuleClockMemoryByte(feedbackContext,
                                                      identWrapper,
                                                      checkOperand,
                                                      identification,
                                                      identManagerExternal.ExternalContext.ContextObject,
                                                      fCpu,
                                                      Resolve<IHwcnInfo>(),
                                                      Resolve<IFailsafeKnowHowFactory>());
        }

        ISyntaxCheckRule CreateRuleCheckNegPosFlipFlopParameter(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleNegPosFlipFlopParameter(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRulePeripheryDirectAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRulePeripheryDirectAccess(feedbackContext, identWrapper);
        }

        ISyntaxCheckRule CreateRulePaaGarnovio(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRulePaaGarnovio(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleAddressChannelCompliant(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, IFCpu fCpu)
        {
            // Besides the CPU, address channel checking uses the know-how factory resolved at
            // construction.
            return new SyntaxCheckRuleAddressChannelCompliant(feedbackContext, identWrapper, fCpu, Resolve<IFailsafeKnowHowFactory>());
        }

        ISyntaxCheckRule CreateRuleMultiInstanceInterfaceAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRuleMultiInstanceInterfaceAccess(feedbackContext, identWrapper);
        }

        ISyntaxCheckRule CreateRuleAccessToNotCodedParameterViaLocalScope(IFeedbackContext feedbackContext, ICheckOperand checkOperand, IIdentWrapper identWrapper,IIdentManagerExternal identManagerExternal)
        {
            // Mirrors the global-scope variant with the same inputs and the same
            // signature-versus-constructor parameter swap; only the rule class differs.
            return new SyntaxCheckRuleAccessToNotCodedParameterViaLocalScope(feedbackContext, identWrapper, checkOperand, Resolve<IFailsafeObjectFactory>(), identManagerExternal, Resolve<IFailsafeKnowHowFactory>());
        }

        /// <summary>
        /// Derives the block type before building the rule: the context object's business-logic
        /// block is fetched through the IecplUtilitiesWrapper singleton and only its Blocktype is
        /// passed on, so the rule never holds the block itself.
        /// </summary>
        ISyntaxCheckRule CreateRuleOperandAndMerker(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand, IFCpu fCpu, IIdentManagerExternal identManagerExternal)
        {
            // The context object must map to an ICodeBlock; the as-cast yields null for any other
            // block, and reading Blocktype would then throw when this delegate runs.
            ICodeBlock codeBlock =
                IecplUtilitiesWrapper.GetInstance()
                                     .GetBusinessLogicBlock(identManagerExternal.ExternalContext.ContextObject) as
                    ICodeBlock;
            return new SyntaxCheckRuleOperandAndMerker(feedbackContext,
                                                       identWrapper,
                                                       checkOperand,
                                                       fCpu,
                                                       codeBlock.Blocktype);
        }

        /// <summary>
        /// Repeats the same block lookup as CreateRuleOperandAndMerker; each delegate performs its
        /// own lookup, so invoking both queries the wrapper twice.
        /// </summary>
        ISyntaxCheckRule CreateRuleLocalReadWrite(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand, IIdentManagerExternal identManagerExternal)
        {
            ICodeBlock codeBlock =
                IecplUtilitiesWrapper.GetInstance()
                                     .GetBusinessLogicBlock(identManagerExternal.ExternalContext.ContextObject) as
                    ICodeBlock;
            // Gets the block type but not the CPU, which is the only input that separates it from
            // the operand-and-merker rule.
            return new SyntaxCheckRuleLocalReadWrite(feedbackContext,
                                                     identWrapper,
                                                     checkOperand,
                                                     codeBlock.Blocktype);
        }

        ISyntaxCheckRule CreateRuleMultiInstanceDataAccess(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            return new SyntaxCheckRuleMultiInstanceDataAccess(feedbackContext, identWrapper);
        }

        ISyntaxCheckRule CreateRuleFCommunicationDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleFCommunicationDb(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleSendS7RcvS7(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleSendS7RcvS7(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleInOutFlipFlop(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleInOutFlipFlop(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleSCoilRCoil(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleSCoilRCoil(feedbackContext, identWrapper, checkOperand);
        }

        /// <summary>
        /// One of only two rules built without the ident wrapper; it uses the resolved
        /// BlCommonFactory together with the ident manager instead.
        /// </summary>
        ISyntaxCheckRule CreateRuleMoveDataType(IFeedbackContext feedbackContext, ICheckOperand checkOperand, IIdentManagerExternal identManagerExternal)
        {
            return new SyntaxCheckRuleMoveDataType(feedbackContext, checkOperand, Resolve<IBlCommonFactory>(),identManagerExternal);
        }

        ISyntaxCheckRule CreateRuleFAckOp(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleFAckOp(feedbackContext, identWrapper, checkOperand);
        }

        /// <summary>
        /// Needs two resolved services, the BlCommonFactory and the library display version
        /// service, alongside the CPU and the ident manager.
        /// </summary>
        ISyntaxCheckRule CreateRuleSendDpRcvDp(IFeedbackContext feedbackContext,
                                               IIdentWrapper identWrapper,
                                               ICheckOperand checkOperand,
                                               IFCpu fCpu,
                                               IIdentManagerExternal identManagerExternal)
        {
            return new SyntaxCheckRuleSendDpRcvDp(feedbackContext,
                                                  identWrapper,
                                                  checkOperand,
                                                  fCpu,
                                                  identManagerExternal,
                                                  Resolve<IBlCommonFactory>(),
                                                  Resolve<ILibraryDisplayVersionSerivce>());
        }

        ISyntaxCheckRule CreateRuleReadFromArray(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleReadFromArray(feedbackContext, identWrapper, checkOperand);
        }

        ISyntaxCheckRule CreateRuleForbiddenCallsOfSystemBlocks(IFeedbackContext feedbackContext, IIdentWrapper identWrapper)
        {
            // Forbidden system block calls are judged through the classifier service that
            // RegisterServices binds to the failsafe classifier.
            return new SyntaxCheckRuleForbiddenCallsOfSystemBlocks(feedbackContext, identWrapper, Resolve<IClassifier>());
        }

        ISyntaxCheckRule CreateRuleNContactPContact(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand)
        {
            return new SyntaxCheckRuleNContactPContact(feedbackContext, identWrapper, checkOperand);
        }

        /// <summary>
        /// Takes the CPU but no operand checker, so its decisions rest on the ident wrapper and CPU
        /// data alone.
        /// </summary>
        ISyntaxCheckRule CreateRuleAccessToDpDpId(IFeedbackContext feedbackContext,
                                                 IIdentWrapper identWrapper, 
                                                 IFCpu fCpu)
        {
            return new SyntaxCheckRuleAccessToDpDpId(feedbackContext, identWrapper, fCpu);
        }
    }
}
