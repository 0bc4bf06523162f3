using System.Security.Cryptography;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Key data of a new copy protection binding: the encryption mode, and a new random
    /// initialization vector and salt on each read (they are stored with the block's binding).
    /// </summary>
    internal static class CopyProtectionHelper
    {
        private const int c_Length = 16;

        public static EncryptionModes CopyProtectionEncryptionMode
        {
            get { return EncryptionModes.V3; }
        }

        public static byte[] IV
        {
            get { return RandomBytes(); }
        }

        public static byte[] Salt
        {
            get { return RandomBytes(); }
        }

        private static byte[] RandomBytes()
        {
            byte[] bytes = new byte[c_Length];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }
    }
}
