using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// Factory for extension plugin instances.
	/// </summary>
	[PublicUse]
	public interface IExtensionDataBagPluginFactory
	{
		/// <summary>
		/// Create a new plugin instance.
		/// </summary>
		/// 
		/// <param name="dataBag">Data bag that is used for extensions.</param>
		/// <param name="hostServices">Extension context that is used on the plugin.</param>
		/// 
		/// <returns></returns>
		IExtensionDataBagPlugin CreateInstance(IExtensionDataBag dataBag, IExtensionDataBagHostServices hostServices);
	};
}
