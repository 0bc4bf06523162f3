// Stands in for the host framework's Siemens.Automation.FrameApplication.IEditorFrame.
namespace Siemens.Automation.FrameApplication
{
    /// <summary>
    /// Members an editor frame exposes beyond the child-frame lookups of IHierarchyFrame.
    /// </summary>
    public interface IEditorFrame : IHierarchyFrame
    {
        IViewFrame ActiveViewFrame { get; }
        System.Windows.Forms.Control FrameControl { get; }
        bool Visible { get; }
        /// <summary>The frame's unique name.</summary>
        string InstanceName { get; }
        bool IsClosed { get; }
        void Close();
        string Id { get; }
        Siemens.Automation.Basics.MultiLanguageString ShortCaption { get; set; }
        System.Drawing.Icon Icon { get; set; }
        EditorState EditorState { get; set; }
        event System.ComponentModel.CancelEventHandler Closing;
        void Activate(bool setFocus);
    }
}
