// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreFileInfo: the file a core object
// keeps, handed out as a temporary copy - its name, the temporary file, whether that was changed - and removable.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreFileInfo
    {
        string Name { get; }

        string TemporaryFileName { get; }

        bool IsChanged { get; }

        void Delete();
    }
}
