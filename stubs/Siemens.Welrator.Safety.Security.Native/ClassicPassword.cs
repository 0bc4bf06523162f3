// Stands in for the native security library behind 071's wrappers (outside code: the C++ half of the mixed assembly):
// its classic password, a password of a classic CPU (at most eight characters), held inline in the 24 bytes the
// wrapper allocates for it.
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Safety.Security.Native
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public unsafe struct ClassicPassword
    {
        public const int MaxLength = 8;

        public fixed byte Characters[MaxLength];

        public int Length;
    }
}
