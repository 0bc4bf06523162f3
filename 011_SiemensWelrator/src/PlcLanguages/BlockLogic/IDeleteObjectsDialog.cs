/*
 * Dialog whose two flags, read after ShowDialog, tell whether to delete from the project and from
 * the device.
 */
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IDeleteObjectsDialog
    {
        DialogResult ShowDialog();
        bool FromProject { get; }
        bool FromDevice { get; }
    }
}
