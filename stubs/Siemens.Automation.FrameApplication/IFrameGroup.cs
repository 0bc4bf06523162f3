// Stand-in for the host framework: Siemens.Automation.FrameApplication interface IFrameGroup, a group of frames the
// view manager shows together (an editor's frames, a dialog's); it knows the working context its frames work in.
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication
{
    public interface IFrameGroup
    {
        IWorkingContext WorkingContext { get; }
    }
}
