namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController
{
    /// <summary>
    /// The info bar of the dynamic certificate dialog (a control the dialog adds to its picture container).
    /// </summary>
    internal class DynamicSupportContainerControl : System.Windows.Forms.UserControl
    {
    }
}
