namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// The base of the factory of an extension data bag's plugin (one factory per plugin kind): a derived factory creates
	/// its plugin for the bag.
	/// </summary>
	public abstract class ExtensionDataBagPluginFactory : IExtensionDataBagPluginFactory
	{
		IExtensionDataBagPlugin IExtensionDataBagPluginFactory.CreateInstance(IExtensionDataBag dataBag, IExtensionDataBagHostServices hostServices)
		{
			return CreateInstance(dataBag, hostServices);
		}

		protected abstract IExtensionDataBagPlugin CreateInstance(IExtensionDataBag dataBag, IExtensionDataBagHostServices hostServices);
	}
}
