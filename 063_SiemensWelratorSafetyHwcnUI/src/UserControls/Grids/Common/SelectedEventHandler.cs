/*
 * Declares a delegate with the standard sender and EventArgs signature.
 */
namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common
{
    public delegate void SelectedEventHandler(object sender, System.EventArgs e);
}
