namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.View.DialogController
{
    /// <summary>
    /// Defines the contract for the OmsDialogControllerFactory object
    /// used for creating <see cref="OmsCommunicationDialogController" />-objects.
    /// </summary>
    internal interface IOmsDialogControllerFactory
    {
        /// <summary>
        /// Currently OMS Browsable is using a dialog controller, so this implemente is create dependency flow is uniform.
        /// </summary>
        OmsCommunicationDialogController CreateDialogController();
    }
}
