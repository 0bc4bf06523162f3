/*
 * Creates file-based settings storage for a CPU, and a cipher built from a password string.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.CustomerSpecificSettings
{
	internal interface ICustomerSpecificSettingsFactory
	{
		ICustomerSpecificSettings CreateFileStorage(IFCpu cpu);

		ICustomerSpecificSettingsCipher CreateCipher(string pass);
    }
}
