// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// The shell's dispatch interface: opens a folder of the shell namespace.
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public interface IShellDispatch
    {
        // vDir: a ShellSpecialFolderConstants value or a directory path; null when there is no such folder.
        Folder NameSpace(object vDir);
    }
}
