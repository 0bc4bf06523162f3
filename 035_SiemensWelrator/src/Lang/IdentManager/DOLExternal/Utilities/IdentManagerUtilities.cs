/*
 * Finds the ident manager for a code block, watch table or similar object. It loads the ident
 * manager factory from the object's working context and asks it for the manager that belongs to a
 * context provider GUID. The GUID is chosen by classifying the object: watch or force tables,
 * supervision containers and trace configuration objects each map to a fixed value, and any other
 * object gets a default value. The checks run in that order, and the first match decides.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Platform;


namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities
{
	/// <summary>
	/// Helper-class as homeless method's container
	/// </summary>
	[PublicUse]
	public static class IdentManagerUtilities
	{
		#region static methods

		/// <summary>
		/// Sets the full type name that IsTracePlcConfig compares against.
		/// </summary>
		static IdentManagerUtilities()
		{
			s_TracePlcConfigurationDataFullName = "Siemens.TechTrace.Device.Plc.Model.V14.TracePlcConfigurationData";
		}

		/// <summary>
		/// Gets the ident manager for the specified code block or watch table.
		/// </summary>
		/// <param name="blockOrVat">The code block or watch table.</param>
		/// <returns>Returns the ident manager of the specified object.</returns>
		public static IIdentManagerExternal GetIdentManager(this ICoreObject blockOrVat)
		{
			if (blockOrVat == null)
			{
				throw new ArgumentNullException("blockOrVat");
			}

			string contextProviderGuid = DetermineContextProviderGuid(blockOrVat);

			// The GUID is worked out before the factory is loaded, and both are needed for the
			// final lookup.
			IIdentManagerFactory identManagerFactory = LoadIdentManagerFactory(blockOrVat);
			return identManagerFactory.GetBusinessLogicIdentManager(blockOrVat, contextProviderGuid);
		}


		public static IIdentManagerFactory LoadIdentManagerFactory(this ICoreObject block)
		{
			// The cast throws InvalidCastException if the object does not implement
			// IWorkingContextProvider.
			IWorkingContext workingContext = ((IWorkingContextProvider)block).WorkingContext;
			IIdentManagerFactory identManagerFactory = (IIdentManagerFactory) workingContext.DlcManager.Load("PlcLanguages.BlockLogic.IdentManager");

			return identManagerFactory;
		}

		private static string DetermineContextProviderGuid(ICoreObject block)
		{
			// Default value that is kept when none of the checks below match.
			string contextProviderGuid = "256E1960-4E24-4683-B45C-42199F207B31";
			if (IsWatchOrForceTable(block))
			{
				contextProviderGuid = "5A17885B-96B9-4BED-89AA-0F1C3A209109";
			}
			else if (IsSupervisionContainer(block))
			{
				contextProviderGuid = "3AA1CF28-A6DA-4FCD-B4C9-6A23D97CAE4E";
			}
			else if (IsTracePlcConfig(block))
			{
				contextProviderGuid = "FCC8DA9F-6DF9-4C7B-9CC2-842F8BE29B07";
			}

			return contextProviderGuid;
		}

		private static bool IsWatchOrForceTable(ICoreObject block)
		{
			// Accepts either table kind, checked by type name through IsTypeOf.
			return block.IsTypeOf(VarTableData.FullName) || block.IsTypeOf(VarTableForceData.FullName);
		}

		private static string s_TracePlcConfigurationDataFullName;
		private static bool IsTracePlcConfig(ICoreObject block)
		{
			// Compares the exact runtime type name, ignoring case, rather than using IsTypeOf as
			// the other checks do.
			return block.GetObjectType().FullName.Equals(s_TracePlcConfigurationDataFullName, StringComparison.InvariantCultureIgnoreCase);
		}

		private static bool IsSupervisionContainer(ICoreObject block)
		{
			// Any one of four supervision container kinds counts as a match.
			return block.IsTypeOf(SupervisionContainerData.FullName) ||
				   block.IsTypeOf(BlockInstSupervisionContainerData.FullName) ||
				   block.IsTypeOf(UDTInstSupervisionContainerData.FullName) ||
				   block.IsTypeOf(UDTTypeSupervisionContainerData.FullName);
		}
		#endregion
	}
}
