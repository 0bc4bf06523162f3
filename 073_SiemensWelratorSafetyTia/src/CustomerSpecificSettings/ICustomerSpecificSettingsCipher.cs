/*
 * Encrypts settings text to a byte array and decrypts a byte array back to text.
 */
namespace Siemens.Welrator.Safety.Tia.CustomerSpecificSettings
{
	internal interface ICustomerSpecificSettingsCipher
	{
		byte[] Encrypt(string content);
		string Decrypt(byte[] content);
	}
}
