/*
 * Turns a jump correction range group into jump-label correction contexts on the call context. It
 * first adds one code-representing context per read element that has correction memory, pairing it
 * with the write element for the same macro and value. When the group contains block calls, it
 * then adds contexts for the other globals. For forward jumps these are all globals written in the
 * block, and for backward jumps the globals read first, excluding the group's own values. Each
 * correction context combines origin and end contexts from the jump-label state with a correction
 * context and then overwrites the value's first read.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Siemens.Welrator.Safety.Compiler.Common;
	using Siemens.Welrator.Safety.Interface.Trees.Coded;
	using Siemens.Welrator.Safety.Interface.DataContracts;
	using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

	internal class JumpCorrectionBlockContextGroupTransition : CorrectionBlockContextGroupTransitionBase<IJumpLabelVariableWriteContextState>
	{
		public JumpCorrectionBlockContextGroupTransition(Func<IGlobalContextGroup, bool> handlesContextGroup, IGlobalTreeFactory globalTreeFactory, IInterfaceValueFactory interfaceValueFactory, ICodedTree codedTree) : base(handlesContextGroup, globalTreeFactory, interfaceValueFactory, codedTree)
		{
		}

		/// <summary>
		/// Only the group is null-checked here. The two steps run in a fixed order, so each
		/// OverwriteFirstRead from the first step has already happened when the second step queries
		/// first-read contexts.
		/// </summary>
		protected override void Transform(ICorrectionBlockContextGroup correctionBlockContextGroup, IGlobalFProgramCallContext callContext, IVariableContextState variableContextState, IJumpLabelVariableWriteContextState jumpLabelVariableWriteContextState)
		{
			if (correctionBlockContextGroup == null)
			{
				throw new ArgumentNullException("correctionBlockContextGroup");
			}
			AddCorrectionElementsWhichHaveALocalRepresentation(correctionBlockContextGroup, callContext, jumpLabelVariableWriteContextState);
			if (correctionBlockContextGroup.ContainsBlockCalls)
			{
				AddCorrectionElementsWhichHaveNoLocalRepresentationForJump(correctionBlockContextGroup, callContext, jumpLabelVariableWriteContextState);
			}
		}

		/// <summary>
		/// The read and write calculation contexts are built without a parent, unlike those created
		/// by AddContext, and always with needsDLoopAddition false.
		/// </summary>
		private void AddCorrectionElementsWhichHaveALocalRepresentation(ICorrectionBlockContextGroup correctionBlockContextGroup, IGlobalFProgramCallContext callContext, IJumpLabelVariableWriteContextState jumpLabelVariableWriteContextState)
		{
			foreach (ICorrectionBlockEntry correctionBlockEntry in GetCorrectionBlockEntries(correctionBlockContextGroup, callContext))
			{
				ICalculationJumpLabelCorrectionContext calculationJumpLabelCorrectionContext = GetCalculationJumpLabelCorrectionContext(jumpLabelVariableWriteContextState, correctionBlockEntry.AssociatedGlobalValue, correctionBlockContextGroup.BelongingJump, callContext, needsDLoopAddition: false, correctionBlockEntry.IsReadOnly);
				ICodeRepresentingCaluclationJumpLabelCorrectionContext codeRepresentingObject = GlobalTreeFactory.CreateCodeRepresentingCalculationJumpLabelCorrectionContext(correctionBlockEntry.ReadElement, GlobalTreeFactory.CreateCalculationContext(correctionBlockEntry.ReadElement.SummedBSignature, correctionBlockEntry.ReadElement.BSignatureDebug, correctionBlockEntry.ReadElement.DirectionType), GlobalTreeFactory.CreateCalculationContext(correctionBlockEntry.WriteElement.SummedBSignature, correctionBlockEntry.WriteElement.BSignatureDebug, correctionBlockEntry.WriteElement.DirectionType), calculationJumpLabelCorrectionContext);
				callContext.Add(codeRepresentingObject);
			}
		}

		private void AddCorrectionElementsWhichHaveNoLocalRepresentationForJump(ICorrectionBlockContextGroup correctionBlockContextGroup, IGlobalFProgramCallContext callContext, IJumpLabelVariableWriteContextState jumpLabelVariableWriteContextState)
		{
			// The query is lazy, so every element is mapped again each time the exclusion below
			// enumerates it.
			IEnumerable<IEvtalinbleValue> correctionObjects = correctionBlockContextGroup.Select((IGlobalContextElement t) => MapElementToDb(t, callContext));
			// A forward jump uses all written globals. Any other direction requires the state to
			// also implement IJumpLabelVariableReadWriteContextState, otherwise the cast throws
			// InvalidCastException.
			IEnumerable<IEvtalinbleValue> source = ((!(correctionBlockContextGroup.Direction == JumpLabelDirection.Forward)) ? ((IJumpLabelVariableReadWriteContextState)jumpLabelVariableWriteContextState).GetFirstReadContextExcept(correctionObjects) : jumpLabelVariableWriteContextState.GetAllWrittenGlobalValuesExcept(correctionObjects));
			// The source is materialized once, and each resulting value is given a correction
			// context with the D-loop addition enabled and read-only off.
			BuildCorrectionBlockDataStructure(jumpLabelVariableWriteContextState, correctionBlockContextGroup, callContext, GetDataBlockSortedGlobalValues(source.ToList()), (IEvtalinbleValue av) => GetCalculationJumpLabelCorrectionContext(jumpLabelVariableWriteContextState, av, correctionBlockContextGroup.BelongingJump, callContext, needsDLoopAddition: true, isReadOnly: false));
		}

		/// <summary>
		/// This is a lazy iterator, so nothing is mapped until the caller enumerates it. The input
		/// is copied to an array once so that the write elements can be scanned again for every
		/// read element.
		/// </summary>
		private IEnumerable<ICorrectionBlockEntry> GetCorrectionBlockEntries(IEnumerable<IGlobalContextElement> elements, IGlobalFProgramCallContext callContext)
		{
			IGlobalContextCorrectionMemory value;
			IGlobalContextElement[] readWriteElements = elements as IGlobalContextElement[] ?? elements.ToArray();
			foreach (IGlobalContextElement readElement in from t in readWriteElements
			where t.NodeType == GlobalContextNodeType.Read && ((IContainsGlobalContextCorrectionMemory)t).TryGetMemory<IGlobalContextCorrectionMemory>(out value)
			select t)
			{
				IEvtalinbleValue readGlobal = MapElementToDb(readElement, callContext);
				IEnumerable<IGlobalContextElement> writeElements = readWriteElements.Where((IGlobalContextElement t) => t.NodeType == GlobalContextNodeType.Write).ToArray();
				// The match needs the same MacroId and an equal mapped value under the
				// type-ignoring comparer. SingleOrDefault throws if two write elements match, and
				// no match yields an entry built from the read element alone.
				IGlobalContextElement globalContextElement = writeElements.SingleOrDefault((IGlobalContextElement t) => t.MacroId == readElement.MacroId && s_InterfaceValueComparer.Equals(MapElementToDb(t, callContext), readGlobal));
				if (globalContextElement != null)
				{
					yield return ((IGlobalFProgramContextFactory)GlobalTreeFactory).CreateCorrectionBlockEntry(readElement, globalContextElement, readGlobal);
				}
				else
				{
					yield return ((IGlobalFProgramContextFactory)GlobalTreeFactory).CreateCorrectionBlockEntry(readElement, readGlobal);
				}
			}
		}

		/// <summary>
		/// A read-only value is allowed only for non-backward jumps. Its origin is the call's own
		/// context, its end is the last write inside the jump-label block and its correction is
		/// empty. Otherwise the origin comes from the jump-label block and the end is the last
		/// write before the label. The correction is twice the jump's signature correction,
		/// parented on the fixed PosDDl context, when the D-loop addition is requested and a
		/// correction exists. For example, a correction of 7 gives a value of 14.
		/// </summary>
		private ICalculationJumpLabelCorrectionContext GetCalculationJumpLabelCorrectionContext(IJumpLabelVariableWriteContextState jumpLabelVariableWriteContextState, IEvtalinbleValue externalGlobal, IJumpGlobalContextGroup belongingJump, IGlobalFProgramCallContext callContext, bool needsDLoopAddition, bool isReadOnly)
		{
			ICalculationContext porigin;
			ICalculationContext pend;
			ICalculationContext pcorr;
			if (isReadOnly)
			{
				if (belongingJump.Direction == JumpLabelDirection.Backwards)
				{
					throw new InvalidOperationException("In a backward jump no readonly is supported atm");
				}
				porigin = callContext.CalculationContext;
				pend = jumpLabelVariableWriteContextState.GetLastWrittenContextInJumpLabelBlockOf(externalGlobal);
				pcorr = GlobalTreeFactory.CreateCalculationContext(0L, "Empty-CalculationContext", porigin.DirectionType);
			}
			else
			{
				porigin = ((belongingJump.Direction != JumpLabelDirection.Forward) ? ((IJumpLabelVariableReadWriteContextState)jumpLabelVariableWriteContextState).GrabLastWrittenContextInJumpLabelBlockBeforeContextBeforeJlOf(externalGlobal) : jumpLabelVariableWriteContextState.GetLastWrittenContextInJumpLabelBlockOf(externalGlobal));
				pend = jumpLabelVariableWriteContextState.GetLastWrittenContextBeforeJumpLabelOf(externalGlobal);
				if (needsDLoopAddition && belongingJump.TryJumpBSignatureCorrection(out var correction))
				{
					long multiplier = 2L;
					pcorr = GlobalTreeFactory.CreateCalculationContext(correction * multiplier, $"BSignature correction value of {belongingJump.CorrectionLabelName} * {multiplier}", porigin.DirectionType, GlobalTreeFactory.CreateCalculationContext(16778214L, $"PosDDl = {16778214}", porigin.DirectionType));
				}
				else
				{
					pcorr = GlobalTreeFactory.CreateCalculationContext(0L, "Empty-CalculationContext", porigin.DirectionType);
				}
			}
			// Runs on every path, after the contexts have been read, so the lookups above still
			// see the previous first read.
			jumpLabelVariableWriteContextState.ClosedAllowedVariableContextStateManipulation.OverwriteFirstRead(externalGlobal);
			// Note the argument order: the end context is passed before the origin context.
			return GlobalTreeFactory.CreateCalculationJumpLabelCorrectionContext(pend, porigin, belongingJump.Direction, pcorr);
		}

		/// <summary>
		/// Values are matched without regard to their type when pairing read and write elements.
		/// </summary>
		private static readonly IEqualityComparer<IEvtalinbleValue> s_InterfaceValueComparer = ValueEqualityComparer.EvtalinbleValueWithoutType;
	}
}
