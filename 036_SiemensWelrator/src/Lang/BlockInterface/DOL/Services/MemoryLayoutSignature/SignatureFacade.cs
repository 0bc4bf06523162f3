/*
 * Returns a core object's structure or caller signature value from its IMemoryLayoutSignature
 * service. When the service is absent, or a null business-logic object is passed, the value of
 * MemoryLayoutSignatureDescription.DefaultSignature (0) is returned instead.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
	public class SignatureFacade : ISignatureFacade
	{
		public static readonly ISignatureFacade Instance = new SignatureFacade();

		#region Interface

		public ulong GetStructureSignature(ICoreObject coreObject)
		{
			return GetSignature(coreObject, false);
		}

		public ulong GetCallerSignature(ICoreObject coreObject)
		{
			return GetSignature(coreObject, true);
		}

		public ulong GetStructureSignature(IBusinessLogicObject iecplObject)
		{
			// A null business-logic object yields the default value, whereas a null core object in
			// the other overloads throws ArgumentNullException.
			return iecplObject == null ? MemoryLayoutSignatureDescription.DefaultSignature.SignatureValue : GetStructureSignature(iecplObject.CoreObject);
		}

		#endregion Interface

		#region Implementation

		ulong GetSignature(ICoreObject coreObject, bool isCallerSignature)
		{
			IMemoryLayoutSignature signature = GetSignatureService(coreObject);

			// No service means the default value 0; otherwise the flag picks the caller or the
			// structure description.
			return signature == null ? MemoryLayoutSignatureDescription.DefaultSignature.SignatureValue : isCallerSignature ? signature.CallerSignature.SignatureValue : signature.StructureSignature.SignatureValue;
		}

		static IMemoryLayoutSignature GetSignatureService(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			// Core objects that are not service providers raise InvalidOperationException rather
			// than a cast error.
			var theSignature = coreObject as IServiceProvider;
			if (!(coreObject is IServiceProvider))
			{
				throw new InvalidOperationException("Core object does not implement the IServiceProvider interface");
			}
			return (IMemoryLayoutSignature) theSignature.GetService(typeof(IMemoryLayoutSignature));
		}
		#endregion Implementation
	}
}
