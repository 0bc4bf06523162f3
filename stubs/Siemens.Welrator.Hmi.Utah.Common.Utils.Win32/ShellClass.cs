// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// The shell object: opens the special folders and directories as Folders. The desktop lists the computer, the
// documents folder and the desktop directory's entries; the computer lists the drives.
using System;
using System.Collections.Generic;
using System.IO;
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public class ShellClass : Shell
    {
        // The shell's path of the computer folder.
        private const string ComputerPath = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}";

        public Folder NameSpace(object vDir)
        {
            string path = vDir as string;
            if (path != null) return Directory.Exists(path) ? DirectoryFolder(new DirectoryInfo(path), null) : null;
            if (vDir == null) return null;
            switch ((ShellSpecialFolderConstants)Convert.ToInt32(vDir))
            {
                case ShellSpecialFolderConstants.ssfDESKTOP:
                    return Desktop();
                case ShellSpecialFolderConstants.ssfDRIVES:
                    return Computer();
                case ShellSpecialFolderConstants.ssfNETWORK:
                    return new Folder("Network", Desktop, () => new List<FolderItem>());
                case ShellSpecialFolderConstants.ssfPERSONAL:
                    return SpecialFolder(Environment.SpecialFolder.Personal);
                case ShellSpecialFolderConstants.ssfDESKTOPDIRECTORY:
                    return SpecialFolder(Environment.SpecialFolder.DesktopDirectory);
                default:
                    return null;
            }
        }

        // The user's folder under the desktop; where the file system lacks it (a machine without a desktop), an
        // empty folder of its name, as the shell always has one.
        private static Folder SpecialFolder(Environment.SpecialFolder which)
        {
            string path = Environment.GetFolderPath(which);
            if (path.Length == 0) return null;
            return Directory.Exists(path) ? DirectoryFolder(new DirectoryInfo(path), Desktop) : new Folder(Path.GetFileName(path), Desktop, () => new List<FolderItem>());
        }

        private static Folder Desktop()
        {
            return new Folder("Desktop", null, () =>
            {
                List<FolderItem> items = new List<FolderItem>();
                items.Add(new FolderItem("Computer", ComputerPath, "System Folder", null, Computer));
                string documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (Directory.Exists(documents)) items.Add(Item(new DirectoryInfo(documents)));
                string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                if (Directory.Exists(desktop)) items.AddRange(Entries(new DirectoryInfo(desktop)));
                return items;
            });
        }

        private static Folder Computer()
        {
            return new Folder("Computer", Desktop, () =>
            {
                List<FolderItem> items = new List<FolderItem>();
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (!drive.IsReady) continue;
                    DirectoryInfo root = drive.RootDirectory;
                    items.Add(new FolderItem(drive.Name, root.FullName, "Local Disk", root, () => DirectoryFolder(root, Computer)));
                }
                return items;
            });
        }

        // A directory's folder; its parent is the given one, else the directory above, else the computer.
        private static Folder DirectoryFolder(DirectoryInfo directory, Func<Folder> parent)
        {
            if (parent == null)
            {
                DirectoryInfo above = directory.Parent;
                parent = above == null ? (Func<Folder>)Computer : () => DirectoryFolder(above, null);
            }
            return new Folder(directory.Name, parent, () => Entries(directory));
        }

        // A directory's entries, directories first, each by name; none when it can't be read.
        private static List<FolderItem> Entries(DirectoryInfo directory)
        {
            List<FolderItem> items = new List<FolderItem>();
            try
            {
                List<FileSystemInfo> entries = new List<FileSystemInfo>(directory.GetFileSystemInfos());
                entries.Sort((a, b) => a is DirectoryInfo == b is DirectoryInfo
                    ? string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase)
                    : a is DirectoryInfo ? -1 : 1);
                foreach (FileSystemInfo entry in entries) items.Add(Item(entry));
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
            return items;
        }

        private static FolderItem Item(FileSystemInfo entry)
        {
            DirectoryInfo directory = entry as DirectoryInfo;
            if (directory != null)
            {
                return new FolderItem(entry.Name, entry.FullName, "File folder", entry, () => DirectoryFolder(directory, null));
            }
            string extension = entry.Extension.TrimStart('.').ToUpperInvariant();
            return new FolderItem(entry.Name, entry.FullName, extension.Length == 0 ? "File" : extension + " File", entry, null);
        }
    }
}
