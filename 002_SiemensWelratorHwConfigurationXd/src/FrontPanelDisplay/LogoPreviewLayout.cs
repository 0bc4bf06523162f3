namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    /// <summary>
    /// The preview of the user-defined logo of the front panel display.
    /// </summary>
    internal class LogoPreviewLayout
    {
    }
}
