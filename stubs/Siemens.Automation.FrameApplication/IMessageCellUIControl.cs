// Stands in for the host framework's Siemens.Automation.FrameApplication interface IMessageCellUIControl: the control
// a message cell of the feedback view shows, filled with the cell's data.
using System.Windows.Forms;

namespace Siemens.Automation.FrameApplication
{
    public interface IMessageCellUIControl
    {
        Control Control { get; }

        void SetData(object data);
    }
}
