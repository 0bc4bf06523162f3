// Stands in for the host framework's Siemens.Automation.FrameApplication interface IFrame, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication
{
    public interface IFrame : System.IServiceProvider
    {
        /// <summary>The caption the frame shows.</summary>
        Siemens.Automation.Basics.MultiLanguageString Caption { get; set; }

        /// <summary>The frame that holds this one; null for a frame at the top.</summary>
        IFrame ParentFrame { get; }

        /// <summary>The frame's id (a view's frames are told apart by it).</summary>
        string Id { get; }

        void Activate(bool setFocus);

        void Close();

        event System.EventHandler Closed;

        /// <summary>The control the frame shows its content in.</summary>
        System.Windows.Forms.Control FrameControl { get; }

        /// <summary>Whether the frame is shown.</summary>
        bool Visible { get; }

        /// <summary>Raised before the frame closes; a handler may cancel the close.</summary>
        event System.ComponentModel.CancelEventHandler Closing;

        /// <summary>Raised before the frame is shown or hidden.</summary>
        event System.EventHandler VisibleChanging;
    }
}
