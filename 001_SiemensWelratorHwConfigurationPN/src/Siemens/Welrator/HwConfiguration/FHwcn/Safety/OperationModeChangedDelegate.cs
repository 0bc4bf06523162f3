/*
 * Declares the delegate type of IFOnlineCpuInfo.OperationModeChanged, which carries the reported
 * mode and error state.
 */
namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public delegate void OperationModeChangedDelegate(object sender, OperationModeChangedEventArgs e);
}
