namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// The property view of the power usage calculation.
    /// </summary>
    internal class PowerUsageDialogController
    {
    }
}
