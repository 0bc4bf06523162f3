// Stands in for the host framework's Siemens.Automation.FrameApplication.IViewFrame.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Automation.FrameApplication
{
    public interface IViewFrame : IFrame, IServiceProvider
    {
        event EventHandler Activated;
        event EventHandler VisibleChanged;
        event CancelEventHandler Closing;
        string ViewId { get; }
        /// <summary>The view shown in the frame.</summary>
        IView View { get; }
        /// <summary>The control the frame is drawn as.</summary>
        Control FrameControl { get; }
        /// <summary>The frame this one is docked in, or null.</summary>
        new IViewFrame ParentFrame { get; }
        IWorkingContext WorkingContext { get; }
        bool Visible { get; }
        bool IsClosed { get; }
        bool CanActivate { get; }
        void Close();
        void Activate(bool setFocus);
        void UpdateToolbar();
    }
}
