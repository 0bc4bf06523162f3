// Stands in for the host framework's Siemens.Automation.ObjectFrame.KnowHowProtection class NativeMethodsHelper, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.KnowHowProtection
{
    public class NativeMethodsHelper
    {
        /// <summary>As many cryptographically random bytes as asked for.</summary>
        public static byte[] GenerateRandomData(int length)
        {
            var data = new byte[length];
            using (var generator = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                generator.GetBytes(data);
            }
            return data;
        }
    }
}
