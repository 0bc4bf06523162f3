using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// Interface contract for the OMS view model factory.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To keep actualize dependecy graph consistent.")]
    internal interface IOmsViewModelFactory
    {
        /// <summary>
        /// Gets the OMS communication view model.
        /// </summary>
        IOmsCommunicationViewModel GetOmsCommunicationViewModel();
    }
}
