/*
 * Form contract that raises WindowClosed so that owners can react when the window closes.
 */
using System;
using Siemens.Automation.UI.Win32;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IForm
    {
        event EventHandler<EventArgs> WindowClosed;
    }
}
