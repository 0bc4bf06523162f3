/*
 * Base for the handlers that assign B-signatures of one BSignatureType, each reporting its type
 * through HandledBSignatureType and doing its work in Handle. The constructor rejects null
 * factories, so subclasses can use ValueFactory and IdentifierMappingFactory without checks.
 * NeedsFixedBSignature is a shared helper that subclasses call from Handle. It consults the
 * current block's global accesses from the assigner state.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal abstract class BSignatureAssignerTypeHandlerBase : IBSignatureAssignerTypeHandler
	{
		/// <summary>
		/// One comparer instance is shared by every handler and used only for the global-access
		/// lookup in NeedsFixedBSignatureFlat.
		/// </summary>
		private static readonly IEqualityComparer<IEvtalinbleValue> s_InterfaceValueComparer = ValueEqualityComparer.EvtalinbleValueWithoutType;

		public abstract BSignatureType HandledBSignatureType { get; }

		protected ICodedProtectionValueFactory ValueFactory { get; }

		protected IIdentifierMappingFactory IdentifierMappingFactory { get; }

		protected BSignatureAssignerTypeHandlerBase(ICodedProtectionValueFactory valueFactory, IIdentifierMappingFactory mappingFactory)
		{
			if (valueFactory == null)
			{
				throw new System.ArgumentNullException("valueFactory");
			}
			if (mappingFactory == null)
			{
				throw new System.ArgumentNullException("mappingFactory");
			}
			ValueFactory = valueFactory;
			IdentifierMappingFactory = mappingFactory;
		}

		public abstract void Handle(IBSignatureAssignerState state, IBSignatureParameter parameter);

		/// <summary>
		/// Returns true for a Constant interface value, and for an evtalinble value of any type
		/// except None when that value is not among the current block's global accesses. Parameters
		/// without an interface parameter, and every other case, give false.
		/// </summary>
		protected bool NeedsFixedBSignature(IBSignatureAssignerState state, IBSignatureParameter parameter)
		{
			if (parameter.HasInterfaceParameter)
			{
				IInterfaceParameter interfaceParameter = parameter.InterfaceParameter;
				if (interfaceParameter.Value.ValueType == InterfaceValueType.Constant)
				{
					return true;
				}
				if (interfaceParameter.HasValue && interfaceParameter.Value is IEvtalinbleValue && interfaceParameter.Value.ValueType != InterfaceValueType.None)
				{
					return NeedsFixedBSignatureFlat(state, interfaceParameter);
				}
			}
			return false;
		}

		/// <summary>
		/// Runs a linear Contains over GlobalAccesses with the shared comparer, so the result is
		/// true when no entry compares equal to the parameter's value.
		/// </summary>
		private bool NeedsFixedBSignatureFlat(IBSignatureAssignerState state, IInterfaceParameter interfaceParameter)
		{
			return !Enumerable.Contains(state.CurrentBlock.GlobalAccesses, (IEvtalinbleValue)interfaceParameter.Value, s_InterfaceValueComparer);
		}
	}
}
