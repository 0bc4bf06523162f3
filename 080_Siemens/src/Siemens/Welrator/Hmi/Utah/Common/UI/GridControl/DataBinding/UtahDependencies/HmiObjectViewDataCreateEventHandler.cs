/*
 * Declares the handler delegate that takes HmiObjectViewDataCreateEventArgs.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    public delegate void HmiObjectViewDataCreateEventHandler(object sender, HmiObjectViewDataCreateEventArgs e);
}
