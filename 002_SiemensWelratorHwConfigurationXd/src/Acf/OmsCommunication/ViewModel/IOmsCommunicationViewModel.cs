using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// Interface contract for the OMS view model.
    /// </summary>
    internal interface IOmsCommunicationViewModel
    {
        /// <summary>
        /// Adapters bound to the mode and certificate id fields.
        /// </summary>
        IPropertyAdapter OmsCommunicationModeAdapter { get; }
        IPropertyAdapter OmsCertificateIdAdapter { get; }
    }
}
