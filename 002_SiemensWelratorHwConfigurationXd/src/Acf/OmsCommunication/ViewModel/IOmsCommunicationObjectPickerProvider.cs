using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// Interface contract for the OMS object picker provider.
    /// </summary>
    internal interface IOmsCommunicationObjectPickerProvider
    {
        /// <summary>
        /// The callback receives the id of a newly added certificate.
        /// </summary>
        IPropertyAdapter GetObjectPickerPropertyAdapter();
        Action<int> AddNewCertificateCallBack { get; set; }
    }
}
