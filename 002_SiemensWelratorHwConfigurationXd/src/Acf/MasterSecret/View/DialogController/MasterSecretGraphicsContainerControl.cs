namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.DialogController
{
    /// <summary>
    /// The info bar of the master secret dialog.
    /// </summary>
    internal class MasterSecretGraphicsContainerControl
    {
    }
}
