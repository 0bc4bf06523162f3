using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Command
{
    /// <summary>
    /// Certificate usage command handler interface.
    /// </summary>
    interface ICertificateUsageCommandHandler
    {
        /// <summary>
        /// return the value of selected properties.
        /// </summary>
        /// <param name="selectedProperties"> selected properties.</param>
        /// <returns></returns>
        IPropertyContainer CallCommandGetProperties(IEnumerable<string> selectedProperties);
    }
}
