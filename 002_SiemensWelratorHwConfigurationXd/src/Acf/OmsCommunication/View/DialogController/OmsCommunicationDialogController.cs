namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.View.DialogController
{
    /// <summary>
    /// The property view of the PG/PC and HMI communication settings.
    /// </summary>
    internal class OmsCommunicationDialogController
    {
    }
}
