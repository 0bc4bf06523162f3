/*
 * Narrows TempBSignatureHandler so that only parameters without an interface parameter are
 * processed. Current-allocation parameters, and other parameters that have an interface parameter,
 * must already have a value, or FCodedProtectionException is thrown. Those that have a value pass
 * through untouched. Non-current parameters without an interface parameter go to the base
 * handling.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
	internal class MacroCacheRestrictedTempBSignatureHandler : TempBSignatureHandler
	{
		public MacroCacheRestrictedTempBSignatureHandler(ICodedProtectionValueFactory valueFactory, IIdentifierMappingFactory mappingFactory, IFailsafeBSignatureFactory bSignatureFactory)
			: base(valueFactory, mappingFactory, bSignatureFactory)
		{
		}

		protected override void HandleParameter(IBSignatureAssignerState state, IBSignatureParameter parameter, Action<ITempBSignatureAssignerDescription> signatureAction)
		{
			// A current parameter that already has a value is accepted and left as is.
			if (parameter.Allocation == AllocationType.Current)
			{
				if (!parameter.HasValue)
				{
					throw new FCodedProtectionException("MacroCacheRestrictedTempBSignatureHandler does not allow handling of current parameters");
				}
			}
			else
			{
				if (parameter.HasInterfaceParameter && !parameter.HasValue)
				{
					throw new FCodedProtectionException("MacroCacheRestrictedTempBSignatureHandler does not allow handling of create parameters for non macro cache variables parameters");
				}
				// Reaching here with an interface parameter means it already has a value, so only
				// parameters without one reach the base handling.
				if (!parameter.HasInterfaceParameter)
				{
					base.HandleParameter(state, parameter, signatureAction);
				}
			}
		}
	}
}
