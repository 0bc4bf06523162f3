// Stands in for the native security library behind 071's wrappers (outside code): its password generator, as the
// wrapper allocates it (176 bytes); the wrapper only constructs and destructs it.
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Safety.Security.Native
{
    [StructLayout(LayoutKind.Sequential, Size = 176)]
    public struct PasswordGenerator
    {
    }
}
