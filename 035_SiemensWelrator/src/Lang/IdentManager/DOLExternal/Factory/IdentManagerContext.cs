/*
 * Holds the fixed settings that an ident manager is created with: a provider GUID string, the
 * context object, a context type and four flags. Every value is set once in the constructor. Only
 * the context object is null-checked, so the GUID may be null.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
	[PublicUse]
	public sealed class IdentManagerContext : IIdentManagerContext
	{
		/// <summary>
		/// The optional flags default to false, except evaluateUnitAccess, which defaults to true.
		/// </summary>
		public IdentManagerContext(string contextProviderGuid, ICoreObject contextObject, IdentManagerContextType ct, bool useAbsoluteLookup_ForTagAccess = false, bool contextObject_IsBlock = false, bool isOnlineOrTransient = false, bool evaluateUnitAccess = true)
		{
			if (contextObject == null)
			{
				throw new ArgumentNullException("contextObject");
			}

			ContextProviderGuid = contextProviderGuid;
			ContextObject = contextObject;
			ContextType = ct;
			UseAbsoluteLookup_ForTagAccess = useAbsoluteLookup_ForTagAccess;
			ContextObject_IsABlock = contextObject_IsBlock;
			IsOnlineOrTransient = isOnlineOrTransient;
			EvaluateUnitAccess = evaluateUnitAccess;
		}

		public string ContextProviderGuid { get; }


		/// <summary>
		/// ContextBL is not stored: it is recomputed from this object through IecplUtilities on
		/// every read.
		/// </summary>
		public ICoreObject ContextObject { get; }

		/// <inheritdoc/>
		public IIECPLObject ContextBL => IecplUtilities.GetIECPLObject(this.ContextObject);

		/// <inheritdoc/>
		public bool UseAbsoluteLookup_ForTagAccess { get; }

		/// <inheritdoc/>
		public bool ContextObject_IsABlock { get; }

		/// <inheritdoc/>
		public bool IsOnlineOrTransient { get; }

		public IdentManagerContextType ContextType { get; }

        
	    public bool EvaluateUnitAccess { get; }
	}
}
