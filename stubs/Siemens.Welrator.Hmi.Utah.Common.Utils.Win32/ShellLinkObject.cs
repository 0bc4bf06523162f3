// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// A link of the shell namespace. Here links are the file system's symbolic links, which the file system follows
// itself, so the link's own path reaches its target.
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public class ShellLinkObject
    {
        internal ShellLinkObject(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
