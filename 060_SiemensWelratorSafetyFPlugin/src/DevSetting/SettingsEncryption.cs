/*
 * Derives two MD5 hashes, 16 bytes each, from a username and password by hashing their UTF-16
 * little-endian bytes. The key variant first swaps each adjacent character pair, while the
 * initialization-vector variant hashes the plain concatenation, so the two results differ for the
 * same input.
 */
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.Safety.FPlugin.DevSetting
{
    internal static class SettingsEncryption
    {
        public static byte[] GenerateMD5Key(string username, string password)
        {
            MD5 md5Hasher = new MD5CryptoServiceProvider();
            // A null username or password is treated as empty by the string concatenation.
            StringBuilder mixedUsernamePassword = new StringBuilder(username + password);
            // For "abc" + "de" the text "abcde" becomes "badce": pairs 0/1 and 2/3 are swapped,
            // and an odd trailing character stays in place.
            for (int i = 1; i < mixedUsernamePassword.Length; i += 2)
            {
                char tmp = mixedUsernamePassword[i - 1];
                mixedUsernamePassword[i - 1] = mixedUsernamePassword[i];
                mixedUsernamePassword[i] = tmp;
            }
            byte[] mixedUsernamePasswordByteArray = Encoding.Unicode.GetBytes(mixedUsernamePassword.ToString());
            return md5Hasher.ComputeHash(mixedUsernamePasswordByteArray);
        }

        public static byte[] GenerateMD5InitializationVector(string username, string password)
        {
            MD5 md5Hasher = new MD5CryptoServiceProvider();
            string mixedUsernamePassword = username + password;
            byte[] mixedUsernamePasswordByteArray = Encoding.Unicode.GetBytes(mixedUsernamePassword);
            return md5Hasher.ComputeHash(mixedUsernamePasswordByteArray);
        }
    }
}
