// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// The shell object as its clients hold it; ShellClass creates it.
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public interface Shell : IShellDispatch
    {
    }
}
