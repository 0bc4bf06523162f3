/*
 * Declares the kinds of clipboard operation and a helper that tests a command for one of them and
 * reads core objects from the clipboard for it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common.Clipboard
{
    internal enum ClipboardOperation
    {
        None,
        Copy,
        Drag
    }
 
    internal interface IClipboardHelper
    {
        bool IsOperation(ICommand command, ClipboardOperation operation);

        ICoreObject[] GetCoreObjectFromClipboard(ICommand command);
    }
}
