/*
 * Answers every UMAC query with a fixed negative result for working contexts outside a project:
 * the project reports unprotected, read-only mode is off, PLC support is false and the mode is
 * UmacMode.NotSupported. Subscribing to or unsubscribing from the protection-state event throws,
 * so callers must check IsUseableInCurrentWorkingContext first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI.AccessControl.UMAC
{
	[ExcludeFromCodeCoverage]
	internal class SafetyUmacUINoProjectScopeService : ISafetyUmacUI, ISafetyUmacEventing, ISafetyUmac, ISafetyUmacPLC
	{
		public bool IsProjectProtected => false;

		public bool IsUmacReadOnlyActive => false;

		/// <summary>
		/// Returns false so callers can tell beforehand that the event below cannot be used.
		/// </summary>
		public bool IsUseableInCurrentWorkingContext()
		{
			return false;
		}

		public event EventHandler<UmacProtectionStateChangedEventArgs> UmacProtectionStateChanged
		{
			add
			{
				ThrowNotSupportedException();
			}
			remove
			{
				ThrowNotSupportedException();
			}
		}

		public bool IsUmacAtPlcSupported(IUnspecificCpu cpu)
		{
			return false;
		}

		public UmacMode GetUmacMode(IUnspecificCpu cpu)
		{
			return UmacMode.NotSupported;
		}

		/// <summary>
		/// Used by both event accessors; it throws InvalidOperationException, so no handler is ever
		/// stored or removed.
		/// </summary>
		private void ThrowNotSupportedException()
		{
			throw new InvalidOperationException("Using ISafetyUmacUI.UmacProtectionStateChanged is not possible in the current working context. Please call IsUseableInCurrentWorkingContext in advance.");
		}
	}
}
