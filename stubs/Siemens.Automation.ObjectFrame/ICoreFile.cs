// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreFile: a core object that keeps a
// file (an external source): gives the file and takes a new one, from a file info or a path.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreFile
    {
        ICoreFileInfo GetFile();

        void SetFile(ICoreFileInfo fileInfo);

        void SetFile(string filePath);
    }
}
