/*
 * Fills the instance B-signature values of macro instruction parameters while calls are protected.
 * Initialize sets each called instance's call number to zero, and each generic instruction then
 * records its own call number as current for the instance it calls. For a macro instruction, every
 * parameter that matches the InstanceHasNoValue definition gets a value from the handler for its
 * interface value type, taken from a table built in the constructor. Every signature comes from
 * the identifier mapping factory, keyed by block, instance and call number, so the order of the
 * Accept calls decides which call number a signature uses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
	internal class InstanceBSupplier : ICallProtector
	{
		/// <summary>
		/// Dispatch table from interface value type to the handler that builds the B-signature
		/// value; each handler gets the parameter, its interface value, the macro instruction and
		/// the call state, though most ignore some of them.
		/// </summary>
		private readonly IDictionary<InterfaceValueType, Func<IBSignatureParameter, IInterfaceValue, IMacroInstruction, ICallState, IBSignatureValue>> m_TypeActions;

		/// <summary>
		///     reference to the coded protection factory. Is set via constructor.
		/// </summary>
		private ICodedProtectionValueFactory ValueFactory { get; }

		/// <summary>
		///     reference to the identifier mapping factory. Is set via constructor.
		/// </summary>
		private IIdentifierMappingFactory IdentifierMappingFactory { get; }

		/// <summary>
		///     initializes give coded tree visitor.
		/// </summary>
		/// <param name="codedProtectionValueFactory">The coded protection value factory.</param>
		/// <param name="identifierMappingFactory">The identifier mapping factory.</param>
		/// <exception cref="System.ArgumentNullException">codedProtectionValueFactory</exception>
		public InstanceBSupplier(ICodedProtectionValueFactory codedProtectionValueFactory, IIdentifierMappingFactory identifierMappingFactory)
		{
			ValueFactory = codedProtectionValueFactory ?? throw new ArgumentNullException("codedProtectionValueFactory");
			IdentifierMappingFactory = identifierMappingFactory ?? throw new ArgumentNullException("identifierMappingFactory");
			// The handler lambdas only run from Accept, after both factories have been assigned.
			m_TypeActions = CreateTypeActions();
		}

		[SuppressMessage("Style", "IDE0060:Remove unused parameter")]
		private IDictionary<InterfaceValueType, Func<IBSignatureParameter, IInterfaceValue, IMacroInstruction, ICallState, IBSignatureValue>> CreateTypeActions()
		{
			return new Dictionary<InterfaceValueType, Func<IBSignatureParameter, IInterfaceValue, IMacroInstruction, ICallState, IBSignatureValue>>
			{
				{
					InterfaceValueType.CallValue,
					(parameter, value, instruction, state) =>
					{
						// Call values yield the called callable's signature, or an empty value
						// when no callable is attached.
						return GetBSignatureValueForCall(value, state);
					}
				},
				{
					InterfaceValueType.Parameter,
					(parameter, value, instruction, state) =>
					{
						// The cast throws InvalidCastException if a Parameter-typed value is not
						// an IEvtalinbleValue.
						return GetBiSignatureForParameter((IEvtalinbleValue) value, state);
					}
				},
				{
					InterfaceValueType.Global,
					(parameter, value, instruction, state) =>
					{
						// Globals depend on whether a call is in progress and on the instruction
						// type.
						return HandleGlobal(value, instruction, state);
					}
				},
				{
					InterfaceValueType.Local,
					(parameter, value, instruction, state) =>
					{
						// Locals may get an extra compensation signature in front of their normal
						// ones.
						return HandleLocalCompensation((IEvtalinbleValue) value, state);
					}
				},
				{
					InterfaceValueType.UnimitedLocalVar,
					(parameter, value, instruction, state) =>
					{
						// Unlimited local values only get signatures inside cover code blocks.
						return GetBiSignatureForLocalyWiredParameter(value, state);
					}
				}
			};
		}

		/// <summary>
		/// Run this before any call is processed, so that every called instance starts at call
		/// number 0 for GetInstanceB.
		/// </summary>
		public void Initialize(ICallState callState)
		{
			//Save initial zero call number for all called instances
			foreach (var calledInstance in callState.CurrentCalledInstances)
			{
				callState.InstanceBState.SetCurrentCallNumberFor(calledInstance, 0);
			}
		}

		/// <summary>
		///     protects generic instructions.
		/// </summary>
		/// <param name="callState"></param>
		/// <param name="genericInstruction">The generic instruction.</param>
		public void Accept(ICallState callState, IGenericInstruction genericInstruction)
		{
			// Later macro parameters that refer to this callable then get signatures tied to this
			// particular call.
			callState.InstanceBState.SetCurrentCallNumberFor(genericInstruction.CallParameter.Value.Callable, callState.InstanceBState.GetCallNumber(genericInstruction));
		}

		/// <summary>
		///     Handles the op_calla.
		/// </summary>
		/// <param name="callState">State of the call.</param>
		/// <param name="macroInstruction">The macro instruction.</param>
		/// <exception cref="FCodedProtectionException"></exception>
		public void Accept(ICallState callState, IMacroInstruction macroInstruction)
		{
			// Only instance parameters without a value are filled; the value assigned below
			// replaces whatever the parameter held.
			foreach (var instanceParameter in macroInstruction.AllParameters.OfType<IBSignatureParameter>(BSignatureParameterDefinitions.InstanceHasNoValue))
			{
				var interfaceParameter = instanceParameter.InterfaceParameter;
				var value = interfaceParameter.Value;
				if (value == null)
				{
					// A missing interface value is an error, because the handlers cannot choose a
					// signature without a value type.
					throw new FCodedProtectionException("The interface value of parameter " + interfaceParameter.Name + " must not be null.");
				}

				// Values whose type has no handler and that are not XP dynamic arrays keep their
				// parameter value unchanged.
				if (m_TypeActions.TryGetValue(value.ValueType, out var action))
				{
					instanceParameter.Value = action(instanceParameter, value, macroInstruction, callState);
				}
				else if (value.IsXpDynamicArrayValue)
				{
					// Input-section arrays bind to the called instance named M_SEND and all other
					// sections to M_REC; Single below throws if no instance or more than one has
					// that name.
					var predicate = interfaceParameter.Section == InterfaceSection.Input
						? new Func<ICallable, bool>(x => x.InstanceName.Equals("M_SEND"))
						: new Func<ICallable, bool>(x => x.InstanceName.Equals("M_REC"));

					var calledInstance = callState.CurrentCalledInstances.Single(predicate);
					instanceParameter.Value = CreateBSignatureValue(GetInstanceB(calledInstance, callState));
				}
			}
		}

		private IBSignatureValue GetBSignatureValueForCall(IInterfaceValue value, ICallState state)
		{
			var interfaceValue = (ICallValue) value;
			// A call value without a callable gives an empty signature value instead of failing.
			if (!interfaceValue.HasCallable)
			{
				return CreateBSignatureValue();
			}

			return CreateBSignatureValue(GetInstanceB(interfaceValue.Callable, state));
		}

		/// <summary>
		/// Because of params, calling with no arguments produces a value with zero signatures,
		/// which several handlers use as their empty result.
		/// </summary>
		private IBSignatureValue CreateBSignatureValue(params IBSignature[] signatures)
		{
			return ValueFactory.CreateBSignatureValue(signatures);
		}

		/// <summary>
		///     Gets the instanceB values for the passed call.
		/// </summary>
		/// <param name="blockEvtalinble">The block evtalinble to get the bSignatures for.</param>
		/// <param name="callState"></param>
		private IBSignature GetInstanceB(IBlockEvtalinble blockEvtalinble, ICallState callState)
		{
			var evtalinble = blockEvtalinble;
			// The number read here is the one set by Initialize or by the last generic instruction
			// that called this instance.
			var currentCallNumberFor = callState.InstanceBState.GetCurrentCallNumberFor(evtalinble);
			// The signature depends on the current block, the evtalinble and its current call
			// number, so the same instance yields a different signature for each call.
			return IdentifierMappingFactory.CreateBSignatureMapping(callState.CurrentBlock.Block, evtalinble, currentCallNumberFor).GetOrCreateBSignature();
		}

		private IBSignatureValue HandleGlobal(IInterfaceValue value, IMacroInstruction instruction, ICallState state)
		{
			// Outside a call, or for op_calls instructions, a global gets an empty signature
			// value.
			if (state.HasCurrentCall && instruction.Type != InstructionType.op_calls)
			{
				// A system global in the context of the called callable is treated like a
				// parameter; any other global takes the signature of the callable of the current
				// call.
				if (IsSystemGlobalOnCall(value, state.CurrentCall))
				{
					return GetBiSignatureForParameter((IEvtalinbleValue) value, state);
				}

				return CreateBSignatureValue(GetInstanceB(state.CurrentCall.CallParameter.Value.Callable, state));
			}

			return CreateBSignatureValue();
		}

		private IBSignatureValue HandleLocalCompensation(IEvtalinbleValue value, ICallState callState)
		{
			// The normal list of parent signatures plus the instance signature comes first; the
			// compensation signature, if any, is then put at index 0.
			var bSignatures = GetBiSignatures(value, callState);
			if (IsRelevantXp123CompensationCall(value, callState, out var caller))
			{
				// BSignature im Coded Tree vor dem relevanten Kompensations-Parameter einfügen
				var bSignature = IdentifierMappingFactory.CreateBSignatureMapping(callState.CurrentBlock.Block, caller, 0).GetOrCreateBSignature();
				bSignatures.Insert(0, bSignature);
			}

			return ValueFactory.CreateBSignatureValue(bSignatures);
		}

		private bool IsRelevantXp123CompensationCall(IEvtalinbleValue value, ICallState callState, out ICallable moduleDriverCallable)
		{
			moduleDriverCallable = null;
			// The checks short-circuit in order; if either of the first two fails, the out value
			// stays null.
			return IsXp123CoverBlockCall(value) && IsXp123ArrayCallInFob(value, callState) && TryFindInputModuleDriverCallable(value, callState, out moduleDriverCallable);
		}

		private bool IsXp123CoverBlockCall(IEvtalinbleValue value)
		{
			// Only Local values with a data member, held in an instance data block that has a
			// function block, can count as a cover block call.
			if (value.ValueType == InterfaceValueType.Local && value.HasDataMember && value.DataBlock is IFInstanceDataBlock { HasFunctionBlock: true } instanceDataBlock)
			{
				return instanceDataBlock.FunctionBlock.IsXp123CoverBlock;
			}

			return false;
		}

		private bool IsXp123ArrayCallInFob(IEvtalinbleValue value, ICallState callState)
		{
			var compileIntefaceMember = value.CompileIntefaceMember;
			// The value must be an element of the array named adnINPUT_DATA_BYTE_C, and the
			// current block must be a FOB.
			return compileIntefaceMember.AreYouA(DataMemberContext.Element) && "adnINPUT_DATA_BYTE_C".Equals(compileIntefaceMember.ArrayName) && callState.CurrentBlock.IsFob;
		}

		private bool TryFindInputModuleDriverCallable(IEvtalinbleValue value, ICallState callState, out ICallable callable)
		{
			callable = null;
			// Looks for the system cover driver-schema instance named like the value's data block;
			// SingleOrDefault returns null when there is none and throws when more than one
			// matches.
			var inputModuleCoverCodeBlock = callState.CurrentCalledInstances.SingleOrDefault(calledInstance => calledInstance.HasCodeBlock && calledInstance.CodeBlock.IsSystemCoverCodeBlock && calledInstance.CodeBlock.IsDriverSchema && calledInstance.InstanceName.Equals(value.DataBlock.Name))?.CodeBlock;
			var calls = inputModuleCoverCodeBlock?.Calls;
			// A missing block or a block with no calls means there is no module driver to
			// compensate for.
			if (calls == null || !calls.Any())
			{
				return false;
			}

			// The first call whose instance is named M_REC is the caller; if there is none, the
			// lookup fails.
			callable = calls.FirstOrDefault(call => call.Callable.InstanceName.Equals("M_REC"))?.Callable;
			return callable != null;
		}

		private IBSignatureValue GetBiSignatureForParameter(IEvtalinbleValue value, ICallState state)
		{
			var bSignatures = GetBiSignatures(value, state);
			return ValueFactory.CreateBSignatureValue(bSignatures);
		}

		private IList<IBSignature> GetBiSignatures(IEvtalinbleValue value, ICallState state)
		{
			var callable = FindCalledInstanceFor(state, value);
			// Order matters: the signatures of the parent structs come first and the instance's
			// own signature is appended last.
			var list = GetParentInstanceBSignatures(callable, value, state.CurrentBlock.CodedTree).ToList();
			list.Add(GetInstanceB(callable, state));
			return list;
		}

		private IBSignatureValue GetBiSignatureForLocalyWiredParameter(IInterfaceValue value, ICallState state)
		{
			// Outside a cover code block, unlimited local values get an empty signature value.
			if (!state.CurrentBlock.IsCoverCodeBlock)
			{
				return CreateBSignatureValue();
			}

			return GetBiSignatureForParameter((IEvtalinbleValue) value, state);
		}

		private ICallable FindCalledInstanceFor(ICallState state, IEvtalinbleValue value)
		{
			var predicate = GetInstancePredicate(value);
			// Single throws when no called instance, or more than one, matches the predicate.
			return state.CurrentCalledInstances.Single(predicate);
		}

		private Func<ICallable, bool> GetInstancePredicate(IEvtalinbleValue value)
		{
			// With nested evtalinbles, the outermost-listed last parent names the called instance;
			// without parents, the evtalinble's own callable is used.
			var parentEvtalinbles = value.BlockEvtalinble.ParentEvtalinbles.ToArray();
			if (parentEvtalinbles.Any())
			{
				// The predicate is the Equals method of the last parent's callable, so the
				// matching is by that callable's equality.
				return parentEvtalinbles.Last().Callable.Equals;
			}

			return value.BlockEvtalinble.Callable.Equals;
		}

		/// <summary>
		///     Collects and protects signatures of evtalinbles containted in parent members.
		/// </summary>
		/// <param name="callable"></param>
		/// <param name="instanceValue">The instance value.</param>
		/// <param name="codedTree"></param>
		/// <returns>The signatures of the parent struct members that do not belong to the passed callable.</returns>
		private IEnumerable<IBSignature> GetParentInstanceBSignatures(ICallable callable, IEvtalinbleValue instanceValue, ICodedTree codedTree)
		{
			// Struct or union parents that are the callable's own multi-instance are skipped,
			// because GetInstanceB already covers them.
			foreach (var parent in instanceValue.CompileIntefaceMember.Parents.Where(x => x.AreYouA(DataMemberContext.StructOrUnion)).Where(x => !CorrespondsTo(x, callable)))
			{
				// Parent signatures use no block and call number 0, so they do not change from one
				// call to the next.
				yield return IdentifierMappingFactory.CreateBSignatureMapping(null, codedTree.GetEvtalinbleFor<IBlockEvtalinble>(parent).Callable, 0).GetOrCreateBSignature();
			}
		}

		private bool CorrespondsTo(ICompileInterfaceMember fDataMember, ICallable callable)
		{
			// Without a multi-instance, no parent corresponds to the callable and all struct
			// parents get a signature.
			return callable.HasMultiInstance && fDataMember.Equals(callable.MultiInstance);
		}

		private bool IsSystemGlobalOnCall(IInterfaceValue value, IGenericInstruction call)
		{
			// Only evtalinble values can be system globals; any other value is treated as a plain
			// global.
			if (!(value is IEvtalinbleValue evtalinbleValue))
			{
				return false;
			}

			// The check is made against the callable of the current call's call parameter.
			return call.CallParameter.Value.Callable.Callable.IsSystemGlobalUnderMyContext(evtalinbleValue);
		}
	}
}
