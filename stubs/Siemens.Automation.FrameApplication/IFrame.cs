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
    }
}
