/*
 * Base for transitions that turn one global context group into calculation contexts on a call
 * context while updating the variable context state. The public Transform checks its arguments,
 * casts the group to TContextGroup, applies the injected predicate and then calls the abstract
 * typed Transform that subclasses implement. Subclasses use the shared helpers. AddElements walks
 * a group's read and write elements and records the accesses. MapValueToDb resolves each value to
 * a data-block value. GetLabelNameMatchingSectionFor finds the partner group that has the same
 * correction label name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{

	/// <summary>
	/// The class constraint on TContextGroup is what lets HandlesContextGroup use an "as" cast and
	/// test the result for null.
	/// </summary>
	internal abstract class GlobalContextGroupTransitionBase<TContextGroup> : IGlobalContextGroupTransition
		where TContextGroup : class, IGlobalContextGroup
	{
		/// <summary>
		/// Applied only after the type cast succeeds, so a group must both be a TContextGroup and
		/// satisfy this predicate to be handled.
		/// </summary>
		private readonly Func<IGlobalContextGroup, bool> m_HandlesContextGroup;

		private readonly IInterfaceValueFactory m_InterfaceValueFactory;

		private readonly ICodedTree m_CodedTree;

		protected IGlobalTreeFactory GlobalTreeFactory { get; }

		/// <summary>
		/// Reads with one of these directions do not mark read access, and writes with them go
		/// through SetWrite instead of SetWriteAccess. Unknown is grouped with the state
		/// directions.
		/// </summary>
		private static readonly HashSet<GlobalContextDirectionType> s_OnlyStateDirectionTypes = new HashSet<GlobalContextDirectionType>
		{
			GlobalContextDirectionType.Unknown,
			GlobalContextDirectionType.State,
			GlobalContextDirectionType.MultipleInStateOut
		};

		protected GlobalContextGroupTransitionBase(Func<IGlobalContextGroup, bool> handlesContextGroup, IGlobalTreeFactory globalTreeFactory, IInterfaceValueFactory interfaceValueFactory, ICodedTree codedTree)
		{
			m_HandlesContextGroup = handlesContextGroup;
			GlobalTreeFactory = globalTreeFactory;
			m_InterfaceValueFactory = interfaceValueFactory;
			m_CodedTree = codedTree;
		}

		/// <summary>
		/// There is no null check for globalContextGroup. A null group fails the cast in
		/// HandlesContextGroup and so surfaces as ArgumentOutOfRangeException, the same as a group
		/// of the wrong type or one the predicate rejects.
		/// </summary>
		public void Transform(IVariableContextState variableContextState, IBlockContextGroup blockContextGroup, IGlobalContextGroup globalContextGroup, IGlobalFProgramCallContext callContext)
		{
			if (variableContextState == null)
			{
				throw new ArgumentNullException("variableContextState");
			}
			if (blockContextGroup == null)
			{
				throw new ArgumentNullException("blockContextGroup");
			}
			if (callContext == null)
			{
				throw new ArgumentNullException("callContext");
			}
			if (!HandlesContextGroup(globalContextGroup, out var contextGroup))
			{
				throw new ArgumentOutOfRangeException("globalContextGroup");
			}
			Transform(variableContextState, blockContextGroup, callContext, contextGroup);
		}

		protected abstract void Transform(IVariableContextState variableContextState, IBlockContextGroup blockContextGroup, IGlobalFProgramCallContext callContext, TContextGroup contextGroup);

		/// <summary>
		/// Each element gets its own calculation context, parented on
		/// callContext.CalculationContext rather than on the previous element's context. Any node
		/// type other than Read or Write throws NotImplementedException, possibly after earlier
		/// elements have already changed the state.
		/// </summary>
		protected void AddElements(IVariableContextState variableContextState, IEnumerable<IGlobalContextElement> elements, IGlobalFProgramCallContext callContext)
		{
			foreach (IGlobalContextElement element in elements)
			{
				ICalculationContext calculationContext = AddContext(callContext.CalculationContext, element);
				if (element.NodeType == GlobalContextNodeType.Read)
				{
					IEvtalinbleValue evtalinbleValue = MapElementToDb(element, callContext);
					// This is a negated check, so only directions outside the state-only set
					// register a read access.
					if (!s_OnlyStateDirectionTypes.Contains(element.DirectionType))
					{
						variableContextState.SetReadAccess(evtalinbleValue);
					}
					// Only reads that carry correction memory add a read-access context. The
					// restriction check runs against the last written context before that context
					// is added, so a failing check adds nothing for this element.
					if (TryCreateNewMemory(element, callContext, out var memory))
					{
						ICalculationContext lastWrittenContextOf = variableContextState.GetLastWrittenContextOf(evtalinbleValue);
						ValidateLastWrittenContextAgainstRestrictions(element.Restrictions, lastWrittenContextOf);
						callContext.Add(GlobalTreeFactory.CreateCalculationReadAccessContext(lastWrittenContextOf, calculationContext, element, memory));
					}
				}
				else if (element.NodeType == GlobalContextNodeType.Write)
				{
					IEvtalinbleValue evtalinbleValue2 = MapElementToDb(element, callContext);
					if (s_OnlyStateDirectionTypes.Contains(element.DirectionType))
					{
						variableContextState.SetWrite(evtalinbleValue2, calculationContext);
					}
					else
					{
						variableContextState.SetWriteAccess(evtalinbleValue2, calculationContext);
					}
				}
				else
				{
					throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// Only builds the context from the element's summed signature, debug text and direction
		/// under the given parent. It does not register the new context anywhere.
		/// </summary>
		protected ICalculationContext AddContext(ICalculationContext calculationContext, IGlobalContextElement element)
		{
			return GlobalTreeFactory.CreateCalculationContext(element.SummedBSignature, element.BSignatureDebug, element.DirectionType, calculationContext);
		}

		protected IEvtalinbleValue MapElementToDb(IGlobalContextElement element, IGlobalFProgramCallContext callContext)
		{
			return MapValueToDb(element.Value, callContext);
		}

		/// <summary>
		/// A value that is already an IEvtalinbleValue with a data block is returned as is. Any
		/// other value has its interface member wired through the call context and is rebuilt as an
		/// instance value on the data block of the called evtalinble.
		/// </summary>
		protected IEvtalinbleValue MapValueToDb(IInterfaceValue value, IGlobalFProgramCallContext callContext)
		{
			IEvtalinbleValue evtalinbleValue = value as IEvtalinbleValue;
			if (evtalinbleValue == null || evtalinbleValue.DataBlock == null)
			{
				ICompileInterfaceMember member = callContext.Wire(value.CompileIntefaceMember);
				evtalinbleValue = m_InterfaceValueFactory.CreateInterfaceInstanceValueForGlobalIdb(callContext.CallEvtalinble.DataBlock, member, m_CodedTree);
			}
			return evtalinbleValue;
		}

		/// <summary>
		/// Single throws when no group, or more than one group, of the expected type carries the
		/// same correction label name. For example, a jump labelled L1 must have exactly one
		/// matching section labelled L1.
		/// </summary>
		protected TOut GetLabelNameMatchingSectionFor<TIn, TOut>(TIn inGroup, GlobalContextGroupType expectedGroupType, IBlockContextGroup blockContextGroup) where TIn : IGlobalContextGroup where TOut : IGlobalContextGroup
		{
			string expectedCorrectionLabelName = inGroup.Get(GlobalContextGroupIdentifierType.CorrectionLabelName);
			return blockContextGroup.OfType<TOut>().Single((TOut t) => t.GlobalContextGroupType == expectedGroupType && t.Get(GlobalContextGroupIdentifierType.CorrectionLabelName) == expectedCorrectionLabelName);
		}

		private bool HandlesContextGroup(IGlobalContextGroup globalContextGroup, out TContextGroup contextGroup)
		{
			contextGroup = globalContextGroup as TContextGroup;
			return contextGroup != null && m_HandlesContextGroup(contextGroup);
		}

		/// <summary>
		/// Only the combination of MustBeGloballyConnected with an undetermined last-written
		/// context is rejected. Every other restriction passes.
		/// </summary>
		private void ValidateLastWrittenContextAgainstRestrictions(WiringRestrictionsEnum restrictions, ICalculationContext lastwrittenContext)
		{
			if (restrictions == WiringRestrictionsEnum.MustBeGloballyConnected && lastwrittenContext is IUndeterminedCalculationContext)
			{
				throw new FCompilerException("This operation is not allowed, because there is a block with an unconnected parameter, which must be connected globaly!");
			}
		}

		/// <summary>
		/// Both memory kinds are checked. If an element carries both, the Ccorr memory wins because
		/// it is assigned second, and it is rebuilt from its member wired through the call context.
		/// </summary>
		private bool TryCreateNewMemory(IGlobalContextElement element, IGlobalFProgramCallContext callContext, out IGlobalContextCorrectionMemory memory)
		{
			memory = null;
			if (element.TryGetMemory<IGlobalContextCorrectionMemoryInDataBlockArray>(out var memoryInDataBlockArray))
			{
				memory = memoryInDataBlockArray;
			}
			if (element.TryGetMemory<IGlobalContextCorrectionMemoryInCcorr>(out var memoryInCcorr))
			{
				memory = GlobalTreeFactory.CreateGlobalContextCorrectionMemoryInCcorr(callContext.Wire(memoryInCcorr.CCorrInterfaceMember));
			}
			return memory != null;
		}
	}
}
