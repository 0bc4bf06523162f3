/*
 * Hands out the call update configuration for a given consumer: part, CREF or LREF.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface
{
	internal interface ICallUpdateConfigurationContainer
	{
		ICallUpdateConfiguration GetCallUpdateConfiguration(ConfigurationConsumer consumer);
	}

	internal enum ConfigurationConsumer
	{
		Part,
		CREF,
		LREF
	}

}
