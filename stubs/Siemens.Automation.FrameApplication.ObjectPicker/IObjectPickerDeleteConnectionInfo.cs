// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker interface IObjectPickerDeleteConnectionInfo:
// the entry an object picker offers to remove a connection (the members its callers read).
namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IObjectPickerDeleteConnectionInfo
    {
        Siemens.Automation.Basics.MultiLanguageString BrowsingString { get; }

        System.Drawing.Image BrowsingImage { get; }

        Siemens.Automation.Basics.MultiLanguageString ConnectedString { get; }
    }
}
