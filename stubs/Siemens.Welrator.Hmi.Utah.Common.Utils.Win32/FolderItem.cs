// Stands in for the Windows shell's automation COM library (Shell32; no registry serves it), whose interop
// types the program imports into its Win32 namespace. Here the shell namespace is read from the file system.
// An item of a folder: a directory, a file, or one of the shell's own folders (path "::{...}").
using System;
using System.IO;
namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
    public class FolderItem
    {
        private readonly FileSystemInfo info;
        private readonly Func<Folder> folder;

        // info: the file system's entry, or null for a folder of the shell's own; folder: opens the item as a
        // folder, or null when it is none.
        internal FolderItem(string name, string path, string type, FileSystemInfo info, Func<Folder> folder)
        {
            Name = name;
            Path = path;
            Type = type;
            this.info = info;
            this.folder = folder;
        }

        public string Name { get; }

        public string Path { get; }

        // The kind of item as the shell shows it ("File folder", "TXT File" ...).
        public string Type { get; }

        public bool IsFolder
        {
            get { return folder != null; }
        }

        // Whether a file (an archive) is browsed as a folder; no file is here.
        public bool IsBrowsable
        {
            get { return false; }
        }

        public bool IsFileSystem
        {
            get { return info != null; }
        }

        // A symbolic link of the file system.
        public bool IsLink
        {
            get { return info != null && (info.Attributes & FileAttributes.ReparsePoint) != 0; }
        }

        // The link (the file system follows it, so its own path reaches the target), or null.
        public object GetLink
        {
            get { return IsLink ? new ShellLinkObject(Path) : null; }
        }

        // The item opened as a Folder, or null when it is no folder.
        public object GetFolder
        {
            get { return folder == null ? null : folder(); }
        }

        // The time of the last change; the shell's zero date (30 Dec 1899) for a folder of the shell's own.
        public DateTime ModifyDate
        {
            get { return info != null ? info.LastWriteTime : new DateTime(1899, 12, 30); }
        }

        public int Size
        {
            get
            {
                FileInfo file = info as FileInfo;
                return file == null ? 0 : (int)Math.Min(file.Length, int.MaxValue);
            }
        }
    }
}
