// Stands in for the host framework's Siemens.Automation.FrameApplication.ObjectPicker.IEditOption: lets an
// object picker edit its selection.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public interface IEditOption
    {
        bool IsAvailable { get; }
        bool CanEdit(IBrowsable selection);
        void Edit(ICommandProcessor commandProcessor, IBrowsable selection);
    }
}
