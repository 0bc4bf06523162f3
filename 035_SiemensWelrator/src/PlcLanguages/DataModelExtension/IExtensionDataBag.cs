using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// Holds the plugin properties and authorisations to work with custom data.
	/// </summary>
	[PublicUse]
	public interface IExtensionDataBag : 
		IServiceProvider
	{
		/// <summary>
		/// Gets ID of the plugin instance.
		/// </summary>
		Guid PluginId
		{
			// Identifies the plugin, while SystemId identifies the bag across systems.
			get;
		}

		/// <summary>
		/// Gets DisplayName of the plugin instance.
		/// </summary>
		string PluginName
		{
			get;
		}

		/// <summary>
		/// Gets Name of the package containing the plugin instance.
		/// </summary>
		string PluginPackage
		{
			get;
		}

		/// <summary>
		/// Get behaviour of the data bag - how it should act in certain cases.
		/// </summary>
		DataBagBehavior Behavior 
		{
			// A flags value; the top bit, UnsupportedIfClientMissing, can be combined with the
			// download bits.
			get;
		}

		/// <summary>
		/// Gets ID that is unique between systems. Should be stored and used only in "export" projects.
		/// </summary>
		Guid SystemId
		{
			// Should be stored and used only in export projects.
			get;
		}

		/// <summary>
		/// Returns the actual plugin.
		/// </summary>
		IExtensionDataBagPlugin PluginInstance
		{
			get;
		}
	}
}
