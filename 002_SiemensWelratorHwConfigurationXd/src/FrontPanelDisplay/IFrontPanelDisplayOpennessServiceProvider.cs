namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    /// <summary>
    /// Gives the openness services of a CPU's front panel display.
    /// </summary>
    internal interface IFrontPanelDisplayOpennessServiceProvider
    {
    }
}
