// Stands in for the DevExpress control library (no registry serves it): a designer wizard page asked to
// refresh.
using System;
namespace DevExpress.Utils.Frames
{
    public class RefreshWizardEventArgs : EventArgs
    {
    }
}
