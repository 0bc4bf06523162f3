// Stands in for the native security library behind 071's wrappers (outside code): its core key of a classic
// know-how protected block, in the 64 bytes the wrapper allocates for it: a 32-byte key and a 16-byte IV, derived
// from the stored password hash (Module1.GenerateClassicCoreKey).
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Safety.Security.Native
{
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public unsafe struct ClassicCoreKeyNative
    {
        public const int KeyLength = 32;

        public const int IvLength = 16;

        public fixed byte Key[KeyLength];

        public fixed byte Iv[IvLength];

        public int Generated;
    }
}
