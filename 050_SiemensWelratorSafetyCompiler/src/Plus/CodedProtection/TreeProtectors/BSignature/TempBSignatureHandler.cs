/*
 * Assigns B signature values to Temp-type B signature parameters while a block is processed.
 * Handle rejects or skips parameters whose interface value is missing, then picks a "current" or
 * "create" action by allocation type. HandleParameter decides whether the parameter gets that
 * action, a change notification, or a fixed signature. Fixed signatures are looked up in the
 * state's FixedSignatureCache, which has separate dictionaries for input and non-input sections,
 * and are built from a determiner for the member's owning block. Per-variable assigner
 * descriptions come from the state's map, which also holds a shared macro cache description for
 * parameters without an interface parameter.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Utils.Trees.AFS;
using Siemens.Welrator.Safety.Compiler.Utils.Trees.VisitorArgs;
using Siemens.Welrator.Safety.Compiler.Utils.Trees.VisitorsHelper;
using Siemens.Welrator.Safety.Contract.P2;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class TempBSignatureHandler : BSignatureAssignerTypeHandlerBase
	{
		private readonly IFailsafeBSignatureFactory m_BSignatureFactory;

		public TempBSignatureHandler(ICodedProtectionValueFactory valueFactory, IIdentifierMappingFactory mappingFactory, IFailsafeBSignatureFactory bSignatureFactory) : base(valueFactory, mappingFactory)
		{
			m_BSignatureFactory = bSignatureFactory ?? throw new ArgumentNullException("bSignatureFactory");
		}

		public override void Handle(IBSignatureAssignerState state, IBSignatureParameter parameter)
		{
			// A parameter whose interface parameter has no value is accepted only if it already
			// carries a value; in that case it is left untouched, otherwise compilation fails.
			if (parameter.HasInterfaceParameter && !parameter.InterfaceParameter.HasValue)
			{
				if (parameter.HasValue)
				{
					return;
				}
				throw new FCompilerException("Interface parameter for BSignature " + parameter.Name + " not available.");
			}


			// Only Current and Create are supported; both go through HandleParameter and differ
			// only in which description method runs last.
			switch (parameter.Allocation)
			{
				case AllocationType.Current:
					HandleParameter(state, parameter, delegate (ITempBSignatureAssignerDescription t)
					{
						t.AssignCurrentSignature(state, parameter);
					});
					break;
				case AllocationType.Create:
					HandleParameter(state, parameter, delegate (ITempBSignatureAssignerDescription t)
					{
						t.AssignCreateSignature(state, parameter);
					});
					break;
				default:
					throw new InvalidOperationException($"Allocation type {parameter.Allocation} unhandled.");
			}
		}

		public override BSignatureType HandledBSignatureType => BSignatureType.Temp;

		/// <summary>
		/// The cases are tried in this order: existing value, fixed signature, XP dynamic array,
		/// and then the supplied action. So a parameter that already has a value never gets a new
		/// one, and signatureAction runs only in the last case.
		/// </summary>
		protected virtual void HandleParameter(IBSignatureAssignerState state, IBSignatureParameter parameter, Action<ITempBSignatureAssignerDescription> signatureAction)
		{
			if (parameter.HasValue)
			{
				// Values marked as to be ignored are skipped, so their description gets no change
				// notification.
				if (!(parameter.Value is IToBeIgnoredBSignatureValue))
				{
					HandleSignature(state, parameter, delegate (ITempBSignatureAssignerDescription t)
					{
						t.NotifyCurrentSignatureChanged(state, parameter);
					});
				}
			}
			else if (NeedsFixedBSignature(state, parameter))
			{
				// The fixed signature is resolved in the context of the current block's coded
				// tree.
				GetCurrentFixed(parameter, state.CurrentBlock.CodedTree, state);
			}
			else if (parameter.HasInterfaceParameter && parameter.InterfaceParameter.HasValue && parameter.InterfaceParameter.Value.IsXpDynamicArrayValue)
			{
				GetSignatureForFixedXPArray(parameter, state.CurrentBlock.CodedTree, state);
			}
			else
			{
				HandleSignature(state, parameter, signatureAction);
			}
		}

		private void GetCurrentFixed(IBSignatureParameter parameter, ICodedTree codedTree, IBSignatureAssignerState state)
		{
			var signature = GetSignatureForFixed(parameter, codedTree, state);
			parameter.Value = ValueFactory.CreateBSignatureValue(signature);
		}

		/// <summary>
		/// Unlike GetSignatureForFixed, the determiner is built for the member's own block rather
		/// than for a block chosen by PickDatamemberBlock. The result shares the same per-section
		/// cache, keyed by member.
		/// </summary>
		private void GetSignatureForFixedXPArray(IBSignatureParameter parameter, ICodedTree codedTree, IBSignatureAssignerState state)
        {
			var isInput = parameter.InterfaceParameter.Section == InterfaceSection.Input;
			var member = parameter.InterfaceParameter.Value.CompileIntefaceMember;
			IOfflineBlockBase block = parameter.InterfaceParameter.Value.CompileIntefaceMember.Block;

			// The cache is split by section, so the same member can hold different signatures as
			// an input and as a non-input.
			var dictionary = state.FixedSignatureCache[isInput];

			if (!dictionary.TryGetValue(member, out var bSignature))
			{
				var fixedBSignatureType = GetFixedBSignatureType(block, member, isInput, codedTree);
				bSignature = IdentifierMappingFactory.CreateBSignatureMapping(member, fixedBSignatureType).GetOrCreateBSignature();
				dictionary[member] = bSignature;
			}

			parameter.Value = ValueFactory.CreateBSignatureValue(bSignature);
		}

		/// <summary>
		/// The cast requires the interface value to be an IEvtalinbleValue and throws
		/// InvalidCastException otherwise.
		/// </summary>
		private IBSignature GetSignatureForFixed(IBSignatureParameter parameter, ICodedTree codedTree, IBSignatureAssignerState state)
		{
			var instanceValue = (IEvtalinbleValue)parameter.InterfaceParameter.Value;
			var isInput = parameter.InterfaceParameter.Section == InterfaceSection.Input;
			
			ICompileInterfaceMember member = instanceValue.CompileIntefaceMember;
			if (member.IsGenericSystemArrayBased())
			{
				// Generic system array members bypass the cache, so a new virtual mapping is
				// requested on every call.
				return GetGenericSystemArray(instanceValue, member, isInput, codedTree);
			}
			
			var dictionary = state.FixedSignatureCache[isInput];

			if (!dictionary.TryGetValue(member, out var bSignature))
			{
				// The determiner is only created on a cache miss; later parameters for the same
				// member and section reuse the stored signature.
				var datamemberBlock = PickDatamemberBlock(instanceValue);
				var fixedBSignatureType = GetFixedBSignatureType(datamemberBlock, member, isInput, codedTree);
				bSignature = IdentifierMappingFactory.CreateBSignatureMapping(instanceValue.CompileIntefaceMember, fixedBSignatureType).GetOrCreateBSignature();
				dictionary[member] = bSignature;
			}

			return bSignature;
		}


		/// <summary>
		/// The cast requires a call-by-reference value, and the qualifier is built from the first
		/// index of the first index list of the source value's member.
		/// </summary>
		private IBSignature GetGenericSystemArray(IEvtalinbleValue instanceValue, ICompileInterfaceMember member, bool usedAsInput, ICodedTree codedTree)
		{
			var datamemberBlock = PickDatamemberBlock(instanceValue);
			var fixedBSignatureType = GetFixedBSignatureType(datamemberBlock, member, usedAsInput, codedTree);
			// important
			// POL bindings are context dependend. We have to take the SourceValue, since its the writable and readable pin connected to the POL,
			// not the readonly POLified member of the block, which is connected to temporary
			var callByReferenceValue = (ICallByReferenceInterfaceValue)instanceValue;
			var qualifier = IdentifierMappingFactory.CreateArrayQualifier(callByReferenceValue.SourceValue.CompileIntefaceMember.ArrayIndices[0][0]);
			return IdentifierMappingFactory.CreateVirtualBSignatureMapping(member, qualifier, fixedBSignatureType).GetOrCreateBSignature();
		}

		/// <summary>
		/// The candidates are tried in this order: the enclosing multi-instance for deeply nested
		/// members, then the value's own multi-instance, then its data block. Whenever the chosen
		/// block is an instance data block, its function block is returned instead.
		/// </summary>
		private IOfflineBlockBase PickDatamemberBlock(IEvtalinbleValue instanceValue)
		{
			var compileInterfaceMember = instanceValue.CompileIntefaceMember;

			// check for intermediate instance
			if (compileInterfaceMember.IsMemberOfMultiInstanceDeep)
			{
				if (compileInterfaceMember.MultiInstanceParent.MultiInstanceBlock is IFInstanceDataBlock multiInstanceBlock)
				{
					return multiInstanceBlock.FunctionBlock;
				}

				// First throws InvalidOperationException if no parent has the Multiinstance
				// context.
				return compileInterfaceMember.Parents.First(t => t.AreYouA(DataMemberContext.Multiinstance)).MultiInstanceBlock;	// for downloadable intermediate blocks
			}

			if (instanceValue.HasMultiInstance)
			{
				if (instanceValue.MultiInstance.MultiInstanceBlock is IFInstanceDataBlock multiInstanceBlock)
				{
					return multiInstanceBlock.FunctionBlock;
				}
				return instanceValue.MultiInstance.MultiInstanceBlock;
			}

			// cannot happen
			// see PreProcessInstanceVisitor and UserDefinedCalledBlockArgCurrentHandler
			if (instanceValue.DataBlock is IFInstanceDataBlock instanceDataBlock)
			{
				return instanceDataBlock.FunctionBlock;
			}

			return instanceValue.DataBlock;
		}

		/// <summary>
		/// A new determiner is created on each call, so callers rely on FixedSignatureCache to
		/// avoid repeating the work per member.
		/// </summary>
		private FailsafeFixedBSignatureType GetFixedBSignatureType(IOfflineBlockBase block, ICompileInterfaceMember member, bool isInput, ICodedTree codedTree)
		{
			return m_BSignatureFactory.CreateBSignatureDeterminer(block, codedTree).GetFixedBSignatureTypeOf(member, isInput);
		}

		/// <summary>
		/// Parameters tied to an interface value act on that variable's description, which is
		/// created on first use. All other parameters share the single macro cache description.
		/// </summary>
		private void HandleSignature(IBSignatureAssignerState state, IBSignatureParameter parameter, Action<ITempBSignatureAssignerDescription> signatureAction)
		{
			if (parameter.HasInterfaceParameter)
			{
				signatureAction(state.VariableToBSignatureAssignerDescriptionMap.GetOrCreateDescription(parameter.InterfaceParameter.Value));
			}
			else
			{
				signatureAction(state.VariableToBSignatureAssignerDescriptionMap.GetCacheDescription());
			}
		}
	}
}
