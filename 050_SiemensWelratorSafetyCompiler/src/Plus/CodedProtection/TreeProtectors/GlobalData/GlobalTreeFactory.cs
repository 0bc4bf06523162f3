/*
 * Builds the objects that model global data context for coded protection: context groups, context
 * elements, calculation contexts, F-program call contexts and links, correction entries, local
 * access records and tree storage. Nearly every method only forwards its arguments to a
 * constructor, and many also pass the factory itself so the new object can create further objects
 * through the same interfaces. Services come from the base class's Resolve, backed by the
 * registrations in RegisterServices and the service container given to the constructor.
 * GetGlobalContextGroupTransitions builds the ordered filter-and-transition selectors that
 * CreateGlobalFProgramBlockContext hands to each block context.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;

	using Interface = global::Siemens.Welrator.Safety.Interface;

	/// <summary>
	/// One class implements six factory interfaces, so a caller holding any one of them gets the
	/// same instance, and every object built with "this" can reach all six through it.
	/// </summary>
	internal class GlobalTreeFactory : global::Siemens.Welrator.Safety.Interface.AbstractFactory, IGlobalTreeFactory, ICallAndAccessTreeFactory, IGlobalTreeHelperFactory, IGlobalFProgramContextFactory, ICalculationContextFactory
	{
		/// <summary>
		/// One converter is created per factory and passed to every element built by the
		/// CreateGlobalContextElement overloads, so all those elements share it.
		/// </summary>
		private readonly global::Siemens.Welrator.Safety.Common.Qualifiers.IQualifiersConvert m_QualifiersConvert =
			new QualifiersConvert();

		public GlobalTreeFactory(Interface.ServiceContainer.IServiceContainer serviceContainer)
			:base(serviceContainer)
		{
		}

		/// <summary>
		/// Maps each interface to the implementation that Resolve returns inside this class.
		/// IFailsafeObjectFactory, which CreateGlobalTreeStorage resolves, is not registered here.
		/// </summary>
		protected override void RegisterServices()
		{
			Register<IdentifierMapping.IIdentifierMappingFactory, Factory.IdentifierMappingFactory>();
			Register<Interface.Common.IInterfaceCommonFactory, Interface.Common.Implementation.InterfaceCommonFactory>();
			Register<Interface.Trees.Coded.Factory.IInterfaceValueFactory, Compiler.Plus.MainCompile.FailsafeMake.Factories.InterfaceValueFactory>();
			Register<Compiler.Plus.CodedProtection.Factory.IFailsafeCodedProtectionFactory, Factory.FailsafeCodedProtectionFactory>();
			Register<Compiler.Plus.CodedProtection.Factory.IPropagationExpectationFactory, Factory.PropagationExpectationFactory>();
			Register<Interface.FOM.Supplements.ISupplementCachingFailsafeObjectFactory, Interface.FOM.Supplements.SupplementCachingFailsafeObjectFactory>();
			// Unlike the other registrations, this one passes an existing service object instead
			// of an implementation type. CreateGlobalTreeStorage resolves it to build its
			// DataContractFactory.
			Register<Interface.IFailsafeReleaseManagementService>(Interface.Dlcs.FailsafeReleaseManagementService);
		}

		/// <summary>
		/// The group type is always CalledBlockGlobalArrayContextMemberCaller and cannot be chosen
		/// by the caller. The six records and two values are passed through in the same order
		/// without null checks.
		/// </summary>
		public Interface.Trees.Coded.IArrayReferenceContextGroup CreateArrayReferenceContextGroup(
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord arrayLengthCodedRecord,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord arrayLengthPlainRecord,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord arrayBSignatureRecord,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord arrayIndexCorrRecord,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord dbNumberOfBSignatureArrayRecord,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord dbOffSetOfBSignatureArrayRecord,
			Interface.Trees.Coded.IInterfaceValue arrayValue,
			Interface.Trees.Coded.IInterfaceValue indexValue)
		{
			return new ArrayReferenceContextGroup(
				this, global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.CalledBlockGlobalArrayContextMemberCaller,
				arrayLengthCodedRecord, arrayLengthPlainRecord, arrayBSignatureRecord, arrayIndexCorrRecord, dbNumberOfBSignatureArrayRecord, dbOffSetOfBSignatureArrayRecord, arrayValue, indexValue);
		}

		/// <summary>
		/// Full call context group. The instruction is wrapped in a CallContextGroupDetails, and
		/// the group also gets an identifier mapping factory resolved at call time. Only call is
		/// checked for null; records and numbers go through unchecked.
		/// </summary>
		public Interface.Trees.Coded.ICallContextGroup CreateCallContextGroup(Interface.Trees.Coded.IGenericInstruction call, uint localCallNumberOfCallable,
			uint callNumber,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord callRecord,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord propagationRecord,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType globalContextGroupType)
		{
			if (call == null)
			{
				// The check runs before any object is created, so a null call never produces a
				// partly built group.
				throw new ArgumentNullException("call");
			}

			return new CallContextGroup(
				this, localCallNumberOfCallable, callNumber, callRecord, propagationRecord, new CallContextGroupDetails(call), Resolve<IdentifierMapping.IIdentifierMappingFactory>(), globalContextGroupType);
		}

		/// <summary>
		/// Light variant of the call context group. It takes the callable and an already computed
		/// bSignatureValue instead of an instruction, builds no details object and gets no
		/// identifier mapping factory.
		/// </summary>
		public Interface.Trees.Coded.ICallContextGroup CreateCallContextGroup(
			Interface.Trees.Coded.ICallable callable,
			uint localCallNumberOfCallable,
			uint callNumber,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord callRecord, Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord propagationRecord, int bSignatureValue, global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType globalContextGroupType)
		{
			return new CallContextGroupLight(
				this, localCallNumberOfCallable, callNumber, callRecord, propagationRecord, bSignatureValue, callable, globalContextGroupType);
		}

		/// <summary>
		/// Takes the block's coded protection extension from the supplement caching factory,
		/// resolved on each call, using instructionBlock.Block. A null instructionBlock fails when
		/// .Block is read, since the argument is not checked first.
		/// </summary>
		public Interface.Compiler.Plus.CodedProtection.IGlobalDataContextState CreateGlobalDataContextState(
			Interface.Trees.Coded.IInstructionBlock instructionBlock)
		{
			return new GlobalDataContextState(
				instructionBlock,
				Resolve<Interface.FOM.Supplements.ISupplementCachingFailsafeObjectFactory>().Create<global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.ICodedProtectionBlockExtension>(instructionBlock.Block), this);
		}

		/// <summary>
		/// The caller picks the group type. With no identifiers the params array is empty, not
		/// null, unless the caller passes null explicitly.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextGroup CreateCutPointContextGroup(
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType globalContextGroupType,
			params Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifier[] identifiers)
		{
			return new CutPointContextGroup(this, globalContextGroupType, identifiers);
		}

		/// <summary>
		/// The type is fixed to JumpIf. This is the type that the JumpIf filter in
		/// GetGlobalContextGroupTransitions matches, which routes these groups to the jump cut
		/// point transition.
		/// </summary>
		public Interface.Trees.Coded.IJumpGlobalContextGroup CreateJumpGlobalContextGroup(
			global::Siemens.Welrator.Safety.Interface.DataContracts.JumpLabelDirection direction, params Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifier[] identifiers)
		{
			return new JumpGlobalContextGroup(
				this, global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.JumpIf, direction, identifiers);
		}

		/// <summary>
		/// Full correction block group. It keeps the label name, and correctionSection is wrapped
		/// in a CorrectionBlockContextGroupDetails. belongingJump ties the correction to its jump
		/// group, and jumpLabelNumber and callRecord go through unchanged.
		/// </summary>
		public Interface.Trees.Coded.ICorrectionBlockContextGroup CreateCorrectionBlockContextGroup(
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType globalContextGroupType,
			string correctionLabelName,
			bool containsBlockCalls,
			Interface.Trees.Coded.IInstructionSection correctionSection,
			uint jumpLabelNumber,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord callRecord,
			Interface.Trees.Coded.IJumpGlobalContextGroup belongingJump,
			params Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifier[] identifiers)
		{
			return new CorrectionBlockContextGroup(
				this, correctionLabelName, identifiers, globalContextGroupType, containsBlockCalls,
				new CorrectionBlockContextGroupDetails(
					correctionSection),
				jumpLabelNumber,
				callRecord,
				belongingJump);
		}

		/// <summary>
		/// Light variant without a label name or correction section. No details object is built;
		/// the remaining arguments match the full overload.
		/// </summary>
		public Interface.Trees.Coded.ICorrectionBlockContextGroup CreateCorrectionBlockContextGroup(
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType globalContextGroupType,
			bool containsBlockCalls,
			uint jumpLabelNumber,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord callRecord,
			Interface.Trees.Coded.IJumpGlobalContextGroup belongingJump,
			params Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifier[] identifiers)
		{
			return new CorrectionBlockContextGroupLight(this, identifiers, globalContextGroupType, containsBlockCalls, jumpLabelNumber, callRecord, belongingJump);
		}

		/// <summary>
		/// Unlike most groups, the block group is not given the factory. It receives the child
		/// groups as a sequence together with the two flags.
		/// </summary>
		public Interface.Trees.Coded.IBlockContextGroup CreateBlockContextGroup(
			Interface.Trees.Coded.IInstructionBlock instructionBlock,
			Interface.Trees.Coded.IGlobalContextLocalAccessRecord accessRecord,
			IEnumerable<Interface.Trees.Coded.IGlobalContextGroup> globalContextGroups,
			bool hasGlobalContext,
			bool hasPropagation)
		{
			return new BlockContextGroup(instructionBlock, accessRecord, globalContextGroups, hasGlobalContext, hasPropagation);
		}

		/// <summary>
		/// Full element. Position, macro and both B signature parameters are packed into one
		/// GlobalContextElementDetails, and the element also gets the shared qualifier converter,
		/// the factory and an optional additional value.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextElement CreateGlobalContextElement(
			Interface.Trees.Coded.IInterfaceValue value,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextNodeType nodeType,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType directionType,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecordBase accessSubRecord,
			Interface.Trees.Coded.IInstructionParameter position,
			Interface.Trees.Coded.IMacroInstruction macro,
			Compiler.Plus.CodedProtection.Interface.Trees.Coded.IBSignatureParameter bSignatureParameter, Compiler.Plus.CodedProtection.Interface.Trees.Coded.IBSignatureParameter possibleInstancBSignatureParameter,
			Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum wiringRestrictions,
			long macroId,
			Interface.Trees.Coded.IInterfaceValue additionalValue)
		{
			return new GlobalContextElement(
				m_QualifiersConvert, value, nodeType, directionType, accessSubRecord,
				new GlobalContextElementDetails(position, macro, bSignatureParameter, possibleInstancBSignatureParameter), wiringRestrictions, macroId, this, additionalValue);
		}

		/// <summary>
		/// Light element. The instance B signatures arrive as plain ints and are passed on in the
		/// same array.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextElement CreateGlobalContextElement(
			Interface.Trees.Coded.IInterfaceValue interfaceValue,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextNodeType nodeType,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType directionType,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecordBase accessSubRecord,
			int bSignatureValue,
			string bSignatureDebug,
			int[] instanceBSignatures,
			Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum restrictions,
			long macroId,
			Interface.Trees.Coded.IInterfaceValue additionalValue)
		{
			return new GlobalContextElementLight(
				m_QualifiersConvert, nodeType, directionType, accessSubRecord, bSignatureValue, bSignatureDebug,
				interfaceValue, instanceBSignatures, restrictions, macroId, this, additionalValue);
		}

		/// <summary>
		/// Same as the int[] overload, but instanceBSignatures is projected to each item's
		/// BSignatureValue with Select. Select is lazy, so the values are read when the sequence is
		/// enumerated, and a null collection throws ArgumentNullException at once. additionalValue
		/// defaults to null.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextElement CreateGlobalContextElement(
			Interface.Trees.Coded.IInterfaceValue interfaceValue,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextNodeType nodeType,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType directionType,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecordBase accessSubRecord,
			int bSignatureValue,
			string bSignatureDebug,
			ICollection<Compiler.Plus.CodedProtection.BSignature.Interface.IBSignature> instanceBSignatures,
			Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum restrictions,
			long macroId,
			Interface.Trees.Coded.IInterfaceValue additionalValue = null)
		{
			return new GlobalContextElementLight(
				m_QualifiersConvert, nodeType, directionType, accessSubRecord, bSignatureValue, bSignatureDebug,
				interfaceValue, instanceBSignatures.Select(z => z.BSignatureValue), restrictions, macroId, this, additionalValue);
		}

		/// <summary>
		/// Short form of the light element: no instance B signatures (an empty array),
		/// WiringRestrictionsEnum.NoRestriction and a null additional value.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextElement CreateGlobalContextElement(
			Interface.Trees.Coded.IInterfaceValue interfaceValue,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextNodeType type,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType direction,
			Interface.Trees.Coded.IGlobalContextLocalAccessSubRecordBase accessSubRecord,
			int bSignatureValue,
			string bSignatureDebug, long macroId)
		{
			return new GlobalContextElementLight(
				m_QualifiersConvert, type, direction, accessSubRecord, bSignatureValue, bSignatureDebug, interfaceValue,
				new int[0], Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum.NoRestriction, macroId, this, null);
		}

		/// <summary>
		/// Builds per-block storage. It turns the instruction block's block into an IFBlock, then
		/// has the common factory create storage that uses a per-block convert factory, and wraps
		/// that in GlobalTreeStorage.
		/// </summary>
		public Interface.FOM.Storage.IGlobalTreeStorage CreateGlobalTreeStorage(Interface.Trees.Coded.IInstructionBlock instructionBlock)
		{
			if (instructionBlock == null)
			{
				// Checked here because instructionBlock.Block is read right after.
				throw new ArgumentNullException("instructionBlock");
			}

			global::Siemens.Welrator.Safety.Interface.FOM.IFBlock block;
			// TryCreate decides whether the block can be handled as an IFBlock. If it cannot, the
			// method throws before any storage object is built.
			if (!Resolve<global::Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory>().TryCreate(instructionBlock.Block, out block))
			{
				// The message is the parameter name.
				throw new InvalidOperationException("instructionBlock");
			}

			var commonFactory = Resolve<Interface.Common.IInterfaceCommonFactory>();
			// A single DataContractFactory, backed by the registered release management service,
			// is shared by the serialization mapper and the convert factory so both build data
			// contracts the same way.
			var dataContractFactory = new global::Siemens.Welrator.Safety.Interface.DataContracts.DataContractFactory(
				Resolve<global::Siemens.Welrator.Safety.Interface.IFailsafeReleaseManagementService>());

			// The generic arguments set the in-memory type, IGlobalAndCallTreeStorage, and the
			// data contract base type used for storage. The IFBlock from TryCreate goes to the
			// storage along with the convert factory.
			return new GlobalTreeStorage(
				commonFactory.CreateDataContractGlobalTreeStorage<Interface.FOM.Storage.IGlobalAndCallTreeStorage, Interface.DataContracts.BlockContextGroupStorageBase>(
					new GlobalAndCallTreeStorageConvertFactoryPerBlock(
						this,
						new GlobalAndCallTreeSerializationMapper(dataContractFactory),
						instructionBlock,
						Resolve<Interface.Trees.Coded.Factory.IInterfaceValueFactory>(), dataContractFactory),
					block));
		}

		public Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifier CreateGlobalContextGroupIdentifier(global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifierType plainRelatedLabelName, string label)
		{
			return new global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupIdentifier(plainRelatedLabelName, label);
		}

		public Interface.Trees.Coded.Factory.GctxMembers CreateGctxMember(Interface.CompileInterface.ICompileInterfaceMember dbNumberMember, Interface.CompileInterface.ICompileInterfaceMember baseBitOffsetMember)
		{
			return new Interface.Trees.Coded.Factory.GctxMembers(dbNumberMember, baseBitOffsetMember);
		}

		/// <summary>
		/// parent defaults to null, which gives a context with no parent. The bSignatureValue is a
		/// long here, while the element overloads take an int.
		/// </summary>
		public Interface.Trees.Coded.ICalculationContext CreateCalculationContext(
			long bSignatureValue,
			string debugName,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType direction, Interface.Trees.Coded.ICalculationContext parent = null)
		{
			return new CalculationContext(
				bSignatureValue,
				debugName,
				direction,
				parent);
		}

		/// <summary>
		/// Takes no arguments, so it carries no signature value, name, direction or parent.
		/// </summary>
		public Interface.Trees.Coded.ICalculationContext CreateUndeterminedRoutedCalculationContext()
		{
			return new UndeterminedRoutedCalculationContext();
		}

		/// <summary>
		/// Takes only a parent and a direction; no signature value or debug name is passed.
		/// </summary>
		public Interface.Trees.Coded.ICalculationContext CreateLastCycleCalculationContext(Interface.Trees.Coded.ICalculationContext parent,
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextDirectionType directionType)
		{
			return new LastCycleCalculationContext(parent, directionType);
		}

		/// <summary>
		/// Combines the context last written before the read, the read context, the element doing
		/// the read and the correction memory into one object. No argument is checked.
		/// </summary>
		public Interface.Trees.Coded.ICalculationReadAccessContext CreateCalculationReadAccessContext(Interface.Trees.Coded.ICalculationContext lastWrittenContext, Interface.Trees.Coded.ICalculationContext readContext,
			Interface.Trees.Coded.IGlobalContextElement readContextElement,
			Interface.Trees.Coded.IGlobalContextCorrectionMemory memory)
		{
			return new CalculationReadAccessContext(lastWrittenContext, readContext, readContextElement, memory);
		}

		/// <summary>
		/// Pairs the last written contexts before and inside the jump label with the jump direction
		/// and the correction context dCorrection.
		/// </summary>
		public Interface.Trees.Coded.ICalculationJumpLabelCorrectionContext CreateCalculationJumpLabelCorrectionContext(Interface.Trees.Coded.ICalculationContext lastWrittenContextBeforeJumpLabel, Interface.Trees.Coded.ICalculationContext lastWrittenContextInJumpLabel,
			global::Siemens.Welrator.Safety.Interface.DataContracts.JumpLabelDirection direction,
			Interface.Trees.Coded.ICalculationContext dCorrection)
		{
			return new CalculationJumpLabelCorrectionContext(lastWrittenContextBeforeJumpLabel, lastWrittenContextInJumpLabel, direction, dCorrection);
		}

		/// <summary>
		/// Adds the element and the correction read and write contexts to an existing jump label
		/// correction context.
		/// </summary>
		public Interface.Trees.Coded.ICodeRepresentingCaluclationJumpLabelCorrectionContext CreateCodeRepresentingCalculationJumpLabelCorrectionContext(Interface.Trees.Coded.IGlobalContextElement readContextElement, Interface.Trees.Coded.ICalculationContext correctionReadContext, Interface.Trees.Coded.ICalculationContext correctionWriteContext, Interface.Trees.Coded.ICalculationJumpLabelCorrectionContext calculationJumpLabelCorrectionContext)
		{
			return new CodeRepresentingCaluclationJumpLabelCorrectionContext(readContextElement, correctionReadContext, correctionWriteContext, calculationJumpLabelCorrectionContext);
		}

		/// <summary>
		/// Pairs the context last written with the context set at the loop end.
		/// </summary>
		public Interface.Trees.Coded.ICalculationLoopEndCorrectionContext CreateCalculationLoopEndCorrectionContext(Interface.Trees.Coded.ICalculationContext lastWrittenContext,
			Interface.Trees.Coded.ICalculationContext calculationContextSetInLoopEnd)
		{
			return new CalculationLoopEndCorrectionContext(lastWrittenContext, calculationContextSetInLoopEnd);
		}

		/// <summary>
		/// Holds one context for the enabled case and one for the disabled case.
		/// </summary>
		public Interface.Trees.Coded.IDisableableCalculationContext CreateDisableableCalculationContext(Interface.Trees.Coded.ICalculationContext enabledCalculationContext,
			Interface.Trees.Coded.ICalculationContext disabledCalculationContext)
		{
			return new DisableableCalculationContext(enabledCalculationContext, disabledCalculationContext);
		}

		/// <summary>
		/// ToList runs the GetGlobalContextGroupTransitions iterator once, so the transition
		/// objects for codedTree are built here, once per block context. Without it, every
		/// enumeration inside GlobalFProgramBlockContext would rebuild them and resolve the
		/// interface value factory again.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramBlockContext CreateGlobalFProgramBlockContext(Interface.Trees.Coded.IBlockContextGroup blockContextGroup, Interface.Trees.Coded.ICodedTree codedTree)
		{
			return new GlobalFProgramBlockContext(blockContextGroup, this, GetGlobalContextGroupTransitions(codedTree).ToList());
		}

		/// <summary>
		/// Keeps the three call groups apart: calls with neither propagation nor global context,
		/// calls with global context (as links), and calls with propagation only.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramCallContexts CreateGlobalFProgramCallContexts(
			IEnumerable<Interface.Trees.Coded.IGlobalFProgramCallContext> callsWithoutPropagationAndWithoutGlobalContext,
			IEnumerable<Interface.Trees.Coded.IGlobalFProgramCallLink> callsWithGlobalContext,
			IEnumerable<Interface.Trees.Coded.IGlobalFProgramCallWithPropagation> callsWithPropagationsOnly)
		{
			return new GlobalFProgramCallContexts(callsWithoutPropagationAndWithoutGlobalContext, callsWithGlobalContext, callsWithPropagationsOnly);
		}

		/// <summary>
		/// Each call gets a new data member resolver from the common factory and a freshly resolved
		/// propagation expectation factory.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramCallContext CreateGlobalFProgramCallContextWithoutBlockEvtalinble(
			Interface.Trees.Coded.IBlockContextGroup callerBlockContextGroup,
			Interface.Trees.Coded.IGlobalFProgramBlockContext fProgramBlockContext,
			Interface.Trees.Coded.ICalculationContext calledCalculationContext,
			uint localCallNumberOfCallable)
		{
			// Same as CreateGlobalFProgramCallContext, except that null is passed for the block
			// evtalinble.
			return new GlobalFProgramCallContext(
				callerBlockContextGroup,
				fProgramBlockContext,
				calledCalculationContext, null,
				Resolve<Interface.Common.IInterfaceCommonFactory>().CreateDataMemberResolver(),
				localCallNumberOfCallable,
				Resolve<Compiler.Plus.CodedProtection.Factory.IPropagationExpectationFactory>());
		}

		/// <summary>
		/// The context gets the identifier mapping factory and the factory itself, in addition to
		/// the caller's values.
		/// </summary>
		public Interface.Trees.Coded.IArrayReferenceGlobalFProgramContext CreateArrayReferenceGlobalFProgramContext(
			Interface.Trees.Coded.IGlobalFProgramCallContext calledBlockContext,
			Interface.Trees.Coded.IEvtalinbleValue array, Interface.Trees.Coded.IEvtalinbleValue index, Interface.Trees.Coded.IArrayReferenceContextGroup arrayReferenceContextGroup)
		{
			return new ArrayReferenceGlobalFProgramContext(
				calledBlockContext, array, index, arrayReferenceContextGroup,
				Resolve<IdentifierMapping.IIdentifierMappingFactory>(), this);
		}

		/// <summary>
		/// Each call creates a new data member resolver through the common factory, so no two call
		/// contexts share one. blockEvtalinble may be null here as well;
		/// CreateGlobalFProgramCallContextWithoutBlockEvtalinble always passes null.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramCallContext CreateGlobalFProgramCallContext(
			Interface.Trees.Coded.IBlockContextGroup callerBlockContextGroup,
			Interface.Trees.Coded.IGlobalFProgramBlockContext fProgramBlockContext,
			Interface.Trees.Coded.ICalculationContext calledCalculationContext,
			Interface.Trees.Coded.IBlockEvtalinble blockEvtalinble,
			uint localCallNumberOfCallable)
		{
			return new GlobalFProgramCallContext(
				callerBlockContextGroup,
				fProgramBlockContext,
				calledCalculationContext, blockEvtalinble,
				Resolve<Interface.Common.IInterfaceCommonFactory>().CreateDataMemberResolver(),
				localCallNumberOfCallable,
				Resolve<Compiler.Plus.CodedProtection.Factory.IPropagationExpectationFactory>());
		}

		/// <summary>
		/// The two uint indexes are stored unchecked, next to the caller number and the called
		/// context.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramCallLink CreateGlobalFProgrammCallLink(
			uint callerNumber,
			Interface.Trees.Coded.IGlobalFProgramCallContext calledBlockContext,
			uint globalContextDbDIntOffsetIndex,
			uint globalContextDbPropagationExpectationIndex)
		{
			return new GlobalFProgrammCallLink(
				callerNumber,
				calledBlockContext,
				globalContextDbDIntOffsetIndex,
				globalContextDbPropagationExpectationIndex);
		}

		/// <summary>
		/// The propagation-only case: one index, with no caller number or DInt offset index as in
		/// CreateGlobalFProgrammCallLink.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramCallWithPropagation CreateGlobalFProgramCallWithPropagation(
			Interface.Trees.Coded.IGlobalFProgramCallContext calledBlockContext,
			uint globalContextDbPropagationExpectationIndex)
		{
			return new GlobalFProgramCallWithPropagation(calledBlockContext, globalContextDbPropagationExpectationIndex);
		}

		/// <summary>
		/// The extractor gets a new GlobalDataMemberInit on each call, built from the resolved
		/// coded protection factory, plus the placement, the tree and the factory itself.
		/// </summary>
		public IGlobalFProgramContextCreatorTreeExtractor CreateTreeExtractor(
			IGlobalCorrectionPlacement globalCorrectionPlacement, Interface.Trees.Coded.ICodedTree codedTree)
		{
			return new GlobalFProgramContextCreatorTreeExtractor(
				codedTree, new GlobalDataMemberInit(Resolve<Compiler.Plus.CodedProtection.Factory.IFailsafeCodedProtectionFactory>()), globalCorrectionPlacement, this);
		}

		/// <summary>
		/// The correction data block supplies its block number, and valueOverview builds the value
		/// structure from the members, callIndex and the block. A null correctionDataBlock or
		/// valueOverview throws NullReferenceException before the creator exists. Each creator gets
		/// its own DataMemberResolverWithCache, so cached lookups are never shared between
		/// creators.
		/// </summary>
		public IGlobalFProgramCorrectionLinkCreator CreateCorrectionLinkCreator(
			Interface.CompileInterface.ICompileInterfaceMember[] globalContextDIntMembers,
			Interface.Trees.Coded.IValueDatabase valueDatabase,
			Interface.FOM.IFDataBlock correctionDataBlock,
			int callIndex,
			ICorrectionDbValueOverview valueOverview)
		{
			return new GlobalFProgramCorrectionLinkCreator(
				valueDatabase, correctionDataBlock.BlockNumber,
				valueOverview.CreateCorrectionDbValueStructure(globalContextDIntMembers, callIndex, correctionDataBlock),
				new DataMemberResolverWithCache());
		}

		/// <summary>
		/// Links one correction block group to its data member and data block entries. The
		/// sequences are passed as given.
		/// </summary>
		public Interface.Trees.Coded.IGlobalFProgramJumpLabelCorrectionLink CreateGlobalFProgramJumpLabelCorrectionLink(Interface.Trees.Coded.ICorrectionBlockContextGroup correctionBlockContextGroup, IEnumerable<Interface.Trees.Coded.ICorrectionDataMemberEntry> correctionDataMemberEntries,
			IEnumerable<Interface.Trees.Coded.ICorrectionDataBlockEntry> correctionDataBlockEntries)
		{
			return new GlobalFProgramJumpLabelCorrectionLink(correctionBlockContextGroup, correctionDataMemberEntries, correctionDataBlockEntries);
		}

		public Interface.Trees.Coded.IJumpLabelVariableReadWriteContextState CreateJumpLabelVariableReadWriteContextState(
			Interface.Trees.Coded.IVariableContextState variableContextState)
		{
			return new JumpLabelVariableReadWriteContextState(variableContextState);
		}

		/// <summary>
		/// Overload for an entry that both reads and writes.
		/// </summary>
		public ICorrectionBlockEntry CreateCorrectionBlockEntry(Interface.Trees.Coded.IGlobalContextElement readElement, Interface.Trees.Coded.IGlobalContextElement writeElement, Interface.Trees.Coded.IEvtalinbleValue associatedGlobalValue)
		{
			return new CorrectionBlockEntry(readElement, writeElement, associatedGlobalValue);
		}

		/// <summary>
		/// Overload for an entry that only reads, with no write element.
		/// </summary>
		public ICorrectionBlockEntry CreateCorrectionBlockEntry(Interface.Trees.Coded.IGlobalContextElement readOnlyElement,
			Interface.Trees.Coded.IEvtalinbleValue associatedGlobalValue)
		{
			return new CorrectionBlockEntry(readOnlyElement, associatedGlobalValue);
		}

		/// <summary>
		/// A data block entry starts from its first data member "next" entry.
		/// </summary>
		public Interface.Trees.Coded.ICorrectionDataBlockEntry CreateCorrectionDataBlockEntry(Interface.FOM.IFDataBlock dataBlock, Interface.Trees.Coded.ICorrectionDataMemberNextEntry firstDataMemberEntry)
		{
			return new CorrectionDataBlockEntry(dataBlock, firstDataMemberEntry);
		}

		/// <summary>
		/// Each member entry holds the correction value, the global value it belongs to and a
		/// next-entry object, which allows the entries to be chained.
		/// </summary>
		public Interface.Trees.Coded.ICorrectionDataMemberEntry CreateCorrectionDataMemberEntry(Interface.Trees.Coded.ICalculationFormulaContext correctionValue, Interface.Trees.Coded.IEvtalinbleValue globalValue, Interface.Trees.Coded.ICorrectionDataMemberNextEntry correctionDataMemberNextEntry)
		{
			return new CorrectionDataMemberEntry(correctionValue, globalValue, correctionDataMemberNextEntry);
		}

		/// <summary>
		/// Takes no arguments and creates a new, unlinked next entry on each call.
		/// </summary>
		public Interface.Trees.Coded.ICorrectionDataMemberNextEntry CreateCorrectionDataMemberNextEntry()
		{
			return new CorrectionDataMemberNextEntry();
		}

		public Interface.Trees.Coded.IReferenceWiringContext CreateReferenceWiringContext(Interface.Trees.Coded.IEvtalinbleValue sourceRefValue, Interface.Trees.Coded.IInterfaceValue targetRefValue)
		{
			return new ReferenceWiringContext(sourceRefValue, targetRefValue);
		}

		public ICorrectionDbValueOverview CreateCorrectionDbValueOverview(Interface.FOM.IFDataBlock correctionDataBlock)
		{
			return new CorrectionDbValueOverview(correctionDataBlock);
		}

		/// <summary>
		/// The record gets the factory so it can create its own sub-records through
		/// CreateGlobalContextLocalAccessSubRecord.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextLocalAccessRecord CreateGlobalContextLocalAccessRecord()
		{
			return new Records.GlobalContextLocalAccessRecord(this);
		}

		/// <summary>
		/// Length, position and offset are stored without checks; the factory checks neither signs
		/// nor overlaps.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextLocalAccessSubRecord CreateGlobalContextLocalAccessSubRecord(
			global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextLocalAccessSubItemType itemType, int length, int position, uint offset)
		{
			return new Records.GlobalContextLocalAccessSubRecord(itemType, length, position, offset);
		}

		/// <summary>
		/// Unlike the plain sub-record, this one has no length or offset and refers to a compile
		/// interface member instead.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextLocalAccessSubRecordSimpleMember CreateGlobalContextLocalAccessSubRecordSimpleMember(global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextLocalAccessSubItemType itemType, int position, Interface.CompileInterface.ICompileInterfaceMember correctionMember)
		{
			return new Records.GlobalContextLocalAccessSubRecordSimpleMember(itemType, position, correctionMember);
		}

		/// <summary>
		/// One of two correction memory kinds: memory held in a compile interface member.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextCorrectionMemory CreateGlobalContextCorrectionMemoryInCcorr(Interface.CompileInterface.ICompileInterfaceMember cCorrInterfaceMember)
		{
			return new GlobalContextCorrectionMemoryInCcorr(cCorrInterfaceMember);
		}

		/// <summary>
		/// The other kind: a uint index into a data block array.
		/// </summary>
		public Interface.Trees.Coded.IGlobalContextCorrectionMemory CreateGlobalContextCorrectionMemoryInDataBlockArray(uint correctionIndex)
		{
			return new GlobalContextCorrectionMemoryInDataBlockArray(correctionIndex);
		}

		/// <summary>
		/// Builds the usage table on top of the given local access record.
		/// </summary>
		public Interface.Compiler.Plus.CodedProtection.IAccessRecordUsageTable CreateAccessRecordUsageTable(Interface.Trees.Coded.IGlobalContextLocalAccessRecord localAccessRecord)
		{
			return new AccessRecordUsageTable(localAccessRecord);
		}

		public Interface.FOM.Storage.IGlobalAndCallTreeStorage CreateGlobalAndCallTreeStorage()
		{
			return new GlobalAndCallTreeStorage();
		}

		/// <summary>
		/// Iterator, so none of this runs until the result is enumerated;
		/// CreateGlobalFProgramBlockContext forces that with ToList. Each selector pairs a filter
		/// with a transition that gets the same filter. Selectors are yielded in a fixed order:
		/// call, array reference, JumpIf, Label, LoopCorrection, then a catch-all. The catch-all
		/// accepts any group whose type is not JumpCorrection, including groups that earlier
		/// filters also accept, so wherever the first matching selector is used, this order decides
		/// which transition applies.
		/// </summary>
		private IEnumerable<GlobalContextGroupTransitionSelector> GetGlobalContextGroupTransitions(Interface.Trees.Coded.ICodedTree codedTree)
		{
			// Resolved once per enumeration and shared by all six yielded transitions and the
			// inner jump correction transition.
			var interfaceValueFactory = Resolve<Interface.Trees.Coded.Factory.IInterfaceValueFactory>();
			{
				// The filters at 473 and 479 test the interface type with "is", which is false for
				// null. The filters that read GlobalContextGroupType throw on a null group.
				Func<Interface.Trees.Coded.IGlobalContextGroup, bool> filter = group => group is Interface.Trees.Coded.ICallContextGroup;
				yield return new GlobalContextGroupTransitionSelector(
					filter, new CallContextGroupTransition(filter, this, interfaceValueFactory, codedTree));
			}

			{
				Func<Interface.Trees.Coded.IGlobalContextGroup, bool> filter = group => group is Interface.Trees.Coded.IArrayReferenceContextGroup;
				yield return new GlobalContextGroupTransitionSelector(
					filter,
					new ArrayReferenceContextGroupTransition(filter, this, interfaceValueFactory, codedTree));
			}

			{
				// No yielded selector uses this filter. It goes only into the shared
				// JumpCorrection transition, which the JumpIf and Label transitions both receive,
				// so JumpCorrection groups are handled through those two.
				Func<Interface.Trees.Coded.IGlobalContextGroup, bool> correctionBlockFilter =
					group => group.GlobalContextGroupType == global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.JumpCorrection;
				// One instance is shared by both cut point transitions below, so any state it
				// keeps is seen by both.
				IGlobalContextGroupTransition jumpCorrectionGroupTransition
					= new JumpCorrectionBlockContextGroupTransition(correctionBlockFilter, this, interfaceValueFactory, codedTree);
				{
					Func<Interface.Trees.Coded.IGlobalContextGroup, bool> filter =
						group => group.GlobalContextGroupType == global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.JumpIf;

					yield return new GlobalContextGroupTransitionSelector(
						filter,
						new JumpCutPointContextGroupTransition(
							filter, jumpCorrectionGroupTransition, this, interfaceValueFactory, codedTree));
				}

				{
					Func<Interface.Trees.Coded.IGlobalContextGroup, bool> filter =
						group => group.GlobalContextGroupType == global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.Label;

					yield return new GlobalContextGroupTransitionSelector(
						filter,
						new LabelCutPointCotextGroupTransition(
							filter, jumpCorrectionGroupTransition, this, interfaceValueFactory, codedTree));
				}
			}

			{
				// Only the loop end transition also gets an identifier mapping factory, resolved
				// during enumeration.
				Func<Interface.Trees.Coded.IGlobalContextGroup, bool> filter =
					group => group.GlobalContextGroupType == global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.LoopCorrection;
				yield return new GlobalContextGroupTransitionSelector(
					filter, new LoopEndCorrectionBlockContextGroupTransition(filter, this, interfaceValueFactory, codedTree, Resolve<IdentifierMapping.IIdentifierMappingFactory>()));
			}

			// Final catch-all. It excludes JumpCorrection so those groups stay with the shared
			// correction transition built above.
			Func<Interface.Trees.Coded.IGlobalContextGroup, bool> cutPointFilter = group =>
				group.GlobalContextGroupType != global::Siemens.Welrator.Safety.Interface.DataContracts.GlobalContextGroupType.JumpCorrection;

			yield return new GlobalContextGroupTransitionSelector(
				cutPointFilter, new CutPointContextGroupTransition(cutPointFilter, this, interfaceValueFactory, codedTree));
		}
	}
}
