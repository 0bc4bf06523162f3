// Stands in for the host framework's Siemens.Automation.FrameApplication interface IFrameGroup: a group of frames of a
// working context in which views are shown (e.g. a dialog's frame).
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication
{
    public interface IFrameGroup
    {
        IWorkingContext WorkingContext { get; }

        /// <summary>Shows the view of the id with the payload in a frame of the group; gives the frame.</summary>
        object Show(string viewId, object payload);
    }
}
