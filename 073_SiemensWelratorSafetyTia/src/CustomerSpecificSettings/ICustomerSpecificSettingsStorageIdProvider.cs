/*
 * Supplies the string id under which customer-specific settings are stored.
 */
namespace Siemens.Welrator.Safety.Tia.CustomerSpecificSettings
{
	internal interface ICustomerSpecificSettingsStorageIdProvider
	{
		string GetCustomerSpecificSettingsStorageId();
	}
}
