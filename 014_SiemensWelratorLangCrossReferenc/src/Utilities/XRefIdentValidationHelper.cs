using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
	class XRefIdentValidationHelper
	{
		/// <summary>
		/// This method checks whether the given ident has valid xref information.
		/// </summary>
		/// <param name="ident">ident with or without parameter variants</param>
		/// <returns>true if ident has xref information otherwise false</returns>
		public static bool HasValidXRefInformation(IIdent ident)
		{
			return new XRefIdentValidationHelper().HasValidXRefInformationFor(ident);
		}

		/// <summary>
		/// This method checks whether the given ident has valid xref information.
		/// </summary>
		/// <param name="ident">ident with or without parameter variants</param>
		/// <returns>true if ident has xref information otherwise false</returns>
		public bool HasValidXRefInformationFor(IIdent ident)
		{
			if (ident == null || ident.IsDeleted)
			{
				return false;
			}

			// Online objects are always rejected, whatever their ident state.
			if (IsOnlineObject(ident.IdentManager.ExternalContext.ContextObject))
			{
				return false;
			}

			if (ident.IdentState.HasAny(IdentStates.SystemError | IdentStates.SPLCompIdentError))
			{
				return false;
			}

			if ((ident is IInstruction)
				&& !ident.IsValid()
				&& ident.IdentState.Has(IdentStates.Incomplete))
			{
				return false;
			}

			// ignore instructio call without complete xref information and deleted ones
			if ((ident is IInstruction || ident is IAufDBBlock))
			{
				if (ident.IdentState.HasAny(IdentStates.Deleted))
				{
					// An instruction or instance DB flagged Deleted is kept only when Deleted is
					// its sole state flag; Deleted combined with other flags is rejected.
					if (!ident.IdentState.Equals(IdentStates.Deleted))
					{
						return false;
					}
				}
			}

			// ignore structured tags without complete index information
			if (ident is IInterfaceAccess || ident is IGlobalAccess || ident is IStructuredTagAccess)
			{
				// Static, temporary and globally defined interface accesses are rejected before
				// the structure check.
				if (ident.IdentState.HasAny(IdentStates.Static | IdentStates.Temporary | IdentStates.GlobalDefinedInterface))
				{
					return false;
				}

				// The cast assumes every access ident of these kinds is IWelratorStorageInternal;
				// otherwise it throws InvalidCastException.
				if (!((IWelratorStorageInternal)ident).HasStructureInformation())
				{
					return false;
				}
			}

			return true;
		}

		private bool IsOnlineObject(ICoreObject co)
		{
			return co != null && co.IsTypeOf(OnlineObjectData.FullName);
		}
	}
}
