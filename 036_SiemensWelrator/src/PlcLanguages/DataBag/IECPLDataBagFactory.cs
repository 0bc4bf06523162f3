/*
 * Factory override that wraps each data bag and its host services in a new IECPLDataBagPlugin.
 */
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.DataBag
{
	public class IECPLDataBagFactory : ExtensionDataBagPluginFactory
	{
		override protected IExtensionDataBagPlugin CreateInstance(IExtensionDataBag dataBag, IExtensionDataBagHostServices hostServices)
		{
			return new IECPLDataBagPlugin(dataBag, hostServices);
		}

	}
}
