/*
 * Exposes the adapters of one dynamic certificate folder as a property container whose name is the
 * folder's Guid string. The constructor asks DynamicCertificatesBlAdapters for its adapters once
 * and indexes them by PropertyName; GetAdapters then returns that same dictionary on every call
 * without rebuilding it.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class DynamicCertificatePropertyContainer : DynamicCertificateAbstractPropertyContainer
    {
        private Dictionary<string, IPropertyAdapter> RunTimeCertificateAdapters { get; }

        public DynamicCertificatePropertyContainer(IConfigObject configObject, IDynamicCertificateFolder folder) : base(folder.FolderGuid.ToString())
        {
            var dynamicCertificatesBlAdapters = new DynamicCertificatesBlAdapters(configObject, folder);
            RunTimeCertificateAdapters = new Dictionary<string, IPropertyAdapter>();
            // Dictionary.Add throws on a repeated name, so the adapter names produced for a folder
            // must stay distinct.
            foreach (var runTimeCertificatePropertyAdapter in dynamicCertificatesBlAdapters.GetPropertyAdapters())
            {
                RunTimeCertificateAdapters.Add(runTimeCertificatePropertyAdapter.PropertyName, runTimeCertificatePropertyAdapter);
            }
        }

        protected override IDictionary<string, IPropertyAdapter> GetAdapters()
        {
            return RunTimeCertificateAdapters;
        }
    }
}
