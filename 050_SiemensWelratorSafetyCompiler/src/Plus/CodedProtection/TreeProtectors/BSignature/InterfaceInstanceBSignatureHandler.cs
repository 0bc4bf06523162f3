/*
 * Handles Instance B-signatures for parameters that do not yet have a value; parameters that
 * already have one are left as they are. A null interface value raises FCodedProtectionException.
 * Block-body instances and plain calls get an empty B-signature value, where a plain call is a
 * Call value with no callable or with an uncoded callable. Every other value type, including a
 * call to a coded callable, raises InvalidOperationException.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class InterfaceInstanceBSignatureHandler : BSignatureAssignerTypeHandlerBase
	{
		public InterfaceInstanceBSignatureHandler(ICodedProtectionValueFactory valueFactory, IIdentifierMappingFactory mappingFactory)
			: base(valueFactory, mappingFactory)
		{
		}

		public override void Handle(IBSignatureAssignerState state, IBSignatureParameter parameter)
		{
			if (!parameter.HasValue)
			{
				IInterfaceParameter interfaceParameter = parameter.InterfaceParameter;
				IInterfaceValue interfaceParameterValue = interfaceParameter.Value;
				if (interfaceParameterValue == null)
				{
					throw new FCodedProtectionException("The interface value of parameter " + interfaceParameter.Name + " must not be null.");
				}
				if (NeedsZeroBi(interfaceParameterValue))
				{
					// An empty signature array gives a value with no B-signatures, which is the
					// zero instance B.
					parameter.Value = ValueFactory.CreateBSignatureValue(new IBSignature[0]);
					return;
				}
				throw new System.InvalidOperationException(string.Format("Valuetype {0} not supported for non-call related instance B.", interfaceParameterValue.ValueType));
			}
		}

		private bool NeedsZeroBi(IInterfaceValue interfaceValue)
		{
			return interfaceValue.ValueType == InterfaceValueType.BlockBodyInstance || IsPlainCall(interfaceValue);
		}

		/// <summary>
		/// A Call value counts as plain when it has no callable or when its callable is not coded;
		/// any other value type is not a plain call.
		/// </summary>
		private bool IsPlainCall(IInterfaceValue interfaceValue)
		{
			ICallValue callValue = (ICallValue)interfaceValue;
			if (interfaceValue.ValueType == InterfaceValueType.Call)
			{
				if (callValue.HasCallable)
				{
					return !callValue.Callable.IsCoded;
				}
				return true;
			}
			return false;
		}

		public override BSignatureType HandledBSignatureType => BSignatureType.Instance;
	}
}
