// Stands in for the host framework's Siemens.Automation.FrameApplication.IEditorFrame.
namespace Siemens.Automation.FrameApplication
{
    public interface IEditorFrame
    {
        IViewFrame ActiveViewFrame { get; }
        System.Windows.Forms.Control FrameControl { get; }
        bool Visible { get; }
        System.Collections.Generic.IEnumerable<T> GetChildFramesRecursive<T>();
        System.Collections.Generic.IEnumerable<T> GetChildFrames<T>();
        string Id { get; }
        Siemens.Automation.Basics.MultiLanguageString Caption { get; set; }
        Siemens.Automation.Basics.MultiLanguageString ShortCaption { get; set; }
        System.Drawing.Icon Icon { get; set; }
        EditorState EditorState { get; set; }
        bool IsClosed { get; }
        event System.ComponentModel.CancelEventHandler Closing;
        void Activate(bool setFocus);
        void Close();
    }
}
