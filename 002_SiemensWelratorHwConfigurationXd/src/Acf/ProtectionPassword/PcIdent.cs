using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// The key-derivation settings a CPU keeps in its attribute "PcIdent", with which protection passwords are
    /// salted (PBKDF2) before they are hashed: the number of rounds (4 bytes, little endian), the length of the
    /// derived key (4 bytes, little endian) and the salt (the remaining bytes). Usable only with at least one round,
    /// a derived key and a salt of 8 bytes or more (what PBKDF2 requires); a missing or shorter blob is not valid.
    /// </summary>
    internal class PcIdent
    {
        private const int c_HeaderLength = 8;
        private const int c_MinimumSaltLength = 8;

        internal PcIdent(CoreBlob pcIdent)
        {
            byte[] data = pcIdent?.ReadToArray() ?? new byte[0];
            if (data.Length < c_HeaderLength)
            {
                Salt = new byte[0];
                return;
            }
            Rounds = BitConverter.ToInt32(data, 0);
            DerivedBytesLen = BitConverter.ToInt32(data, 4);
            Salt = new byte[data.Length - c_HeaderLength];
            Array.Copy(data, c_HeaderLength, Salt, 0, Salt.Length);
        }

        internal byte[] Salt { get; }

        internal int Rounds { get; }

        internal int DerivedBytesLen { get; }

        internal bool IsValid()
        {
            return Rounds > 0 && DerivedBytesLen > 0 && Salt.Length >= c_MinimumSaltLength;
        }
    }
}
