namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController
{
    /// <summary>
    /// The info bar of the dynamic certificate dialog.
    /// </summary>
    internal class DynamicSupportContainerControl
    {
    }
}
