/*
 * Gathers global-data expectation values for one call of a callee from a caller. CollectFrom
 * builds a GlobalDataCallCollectorContext and hands it to the base Collect; that context type is
 * the base's type argument, so the overrides here receive it. Derived classes supply the user
 * globals and the candidate side-accessed globals. Side-accessed system globals get special
 * handling: Input ones are forced to BFirst, their B-signature is built against their own code
 * block, and their data carries an extra instance chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
	internal abstract class GlobalDataCallCollectorBase : GlobalDataCollectorBase<GlobalDataCallCollectorBase.GlobalDataCallCollectorContext>, ICompileSignatureCallDataCollector
	{
		protected GlobalDataCallCollectorBase(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder)
			: base(CodeBlockExpectationDataKind.Globals, compileSignatureDataFactory, compileSignatureValueBuilder)
		{
		}

		public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IGenericInstruction call, ICallable callee, IInstructionBlock caller, string instanceSignature)
		{
			var isFob = caller.IsFob;

			// The side-access sequence is lazy, but the context constructor copies it into a set,
			// so it is enumerated once, during construction.
			return Collect(new GlobalDataCallCollectorContext(callee, caller, instanceSignature, isFob, GetSideAccessedSystemGlobalInFobAndCalledMySelf(callee, caller, isFob)));
		}

		private IEnumerable<IEvtalinbleValue> GetSideAccessedSystemGlobalInFobAndCalledMySelf(ICallable callee, IInstructionBlock caller, bool isFob)
		{
			// Outside a FOB caller, the sequence is empty.
			if (isFob)
			{
				foreach (var fobRelevantSideAccessGlobalOfItsContext in GetFobRelevantSideAccessGlobalOfItsContext())
				{
					// Only candidates that the callee reports as system globals under its own
					// context are kept.
					if (callee.IsSystemGlobalUnderMyContext(fobRelevantSideAccessGlobalOfItsContext))
					{
						yield return fobRelevantSideAccessGlobalOfItsContext;
					}
				}
			}
		}

		protected override IEnumerable<IEvtalinbleValue> GetGlobals(GlobalDataCallCollectorContext context, CodeBlockExpectationKind codeBlockExpectationKind)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// The list returned here is extended in place below, so implementations must return a
			// list that may be modified. V14 returns a new one on each call.
			var relevantUserGlobals = GetRelevantUserGlobals();

			if (context.IsFob)
			{
				foreach (var sideAccessedGlobal in context.SideAccessedSystemGlobalInFobAndCalledMySelf)
				{
					var section = sideAccessedGlobal.BlockEvtalinble.CodeBlock.InterfaceGuideline.GetSectionOf(sideAccessedGlobal.CompileIntefaceMember);
					// Input and InOut globals are always added. Output globals are added only when
					// building the Output expectation: for example, an Output-section global joins
					// for the Output kind but not for the Input kind.
					if (section == Section.InOut
						|| section == Section.Input
						|| (section == Section.Output && codeBlockExpectationKind == CodeBlockExpectationKind.Output))
					{
						relevantUserGlobals.Add(sideAccessedGlobal);
					}
				}
			}

			return relevantUserGlobals;
		}

		protected abstract IEnumerable<IEvtalinbleValue> GetFobRelevantSideAccessGlobalOfItsContext();

		protected abstract List<IEvtalinbleValue> GetRelevantUserGlobals();

		protected override FailsafeFixedBSignatureType AddFailsafeFixedBSignatureType(GlobalDataCallCollectorContext context, CodeBlockExpectationKind codeBlockExpectationKind, IList<string> values, IEvtalinbleValue evtalinbleValue)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			if (evtalinbleValue == null)
			{
				throw new ArgumentNullException("evtalinbleValue");
			}

			// Globals that are side-accessed or local to the callee, and that sit in the Input
			// section, are fixed to BFirst. The marker is written into values and returned. Every
			// other case is left to the base decision.
			if (context.IsSideAccessedSystemGlobalInFobAndCalledMySelf(evtalinbleValue) ||
				 evtalinbleValue.IsLocalOf(context.Callee))
			{
				if (
					evtalinbleValue.BlockEvtalinble.CodeBlock.InterfaceGuideline.GetSectionOf(evtalinbleValue.CompileIntefaceMember) == Section.Input)
				{
					values.Add("BFirst");
					return FailsafeFixedBSignatureType.BFirst;
				}
			}

			return base.AddFailsafeFixedBSignatureType(context, codeBlockExpectationKind, values, evtalinbleValue);
		}

		protected override string GetBSignatureFor(GlobalDataCallCollectorContext context, IEvtalinbleValue evtalinbleValue, FailsafeFixedBSignatureType kindBFirstLast)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (evtalinbleValue == null)
			{
				throw new ArgumentNullException("evtalinbleValue");
			}

			// For side-accessed globals, an Input section overrides the passed kind with BFirst.
			// The signature is then computed against the global's own code block instead of the
			// callee.
			if (context.IsSideAccessedSystemGlobalInFobAndCalledMySelf(evtalinbleValue))
			{
				if (
					evtalinbleValue.BlockEvtalinble.CodeBlock.InterfaceGuideline.GetSectionOf(evtalinbleValue.CompileIntefaceMember) == Section.Input)
				{
					kindBFirstLast = FailsafeFixedBSignatureType.BFirst;
				}

				return CompileSignatureValueBuilder.GetBSignature(evtalinbleValue, evtalinbleValue.BlockEvtalinble.Callable.CodeBlock, kindBFirstLast);
			}

			return CompileSignatureValueBuilder.GetBSignature(evtalinbleValue, context.Callee, kindBFirstLast);
		}

		protected override IEnumerable<string> CreateGlobalDataExpectationDataValues(GlobalDataCallCollectorContext context, IEvtalinbleValue evtalinbleValue, CodeBlockExpectationKind codeBlockExpectationKind)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			if (evtalinbleValue == null)
			{
				throw new ArgumentNullException("evtalinbleValue");
			}

			// Every global gets the Instance-B-Chain pair after the base values. Side-accessed
			// globals additionally get their block's B-instance chain relative to the caller,
			// without the parent.
			var additionalAttributes = new List<string> { "Instance-B-Chain", context.BISignature };
			if (context.IsSideAccessedSystemGlobalInFobAndCalledMySelf(evtalinbleValue))
			{
				additionalAttributes.AddRange(CompileSignatureValueBuilder.GetBIChainWithoutParent(evtalinbleValue.BlockEvtalinble, context.Caller));
			}

			return base.CreateGlobalDataExpectationDataValues(context, evtalinbleValue, codeBlockExpectationKind).Concat(additionalAttributes);
		}

		internal class GlobalDataCallCollectorContext
		{
			public GlobalDataCallCollectorContext(ICallable callee, IInstructionBlock caller, string biSignature, bool isFob, IEnumerable<IEvtalinbleValue> sideAccessedSystemGlobalInFobAndCalledMySelf)
			{
				// Membership tests use ValueEqualityComparer.EvtalinbleValueWithoutType rather
				// than reference equality, and equal candidates collapse into one entry.
				SideAccessedSystemGlobalInFobAndCalledMySelf = new HashSet<IEvtalinbleValue>(sideAccessedSystemGlobalInFobAndCalledMySelf, ValueEqualityComparer.EvtalinbleValueWithoutType);
				IsFob = isFob;
				Callee = callee;
				Caller = caller;
				BISignature = biSignature;
			}

			public ICallable Callee { get; private set; }
			public HashSet<IEvtalinbleValue> SideAccessedSystemGlobalInFobAndCalledMySelf { get; private set; }
			public IInstructionBlock Caller { get; private set; }
			public string BISignature { get; private set; }
			public bool IsFob { get; private set; }

			public bool IsSideAccessedSystemGlobalInFobAndCalledMySelf(IEvtalinbleValue evtalinbleValue)
			{
				return SideAccessedSystemGlobalInFobAndCalledMySelf.Contains(evtalinbleValue);
			}
		}
	}
}
