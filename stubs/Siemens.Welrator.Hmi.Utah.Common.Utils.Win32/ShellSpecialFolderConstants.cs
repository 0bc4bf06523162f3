// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// The special folders of the shell namespace, by the shell's own numbers.
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public enum ShellSpecialFolderConstants
    {
        ssfDESKTOP = 0,
        ssfPERSONAL = 5,
        ssfDESKTOPDIRECTORY = 16,
        ssfDRIVES = 17,
        ssfNETWORK = 18
    }
}
