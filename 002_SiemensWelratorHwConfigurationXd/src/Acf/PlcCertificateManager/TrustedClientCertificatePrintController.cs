/*
 * Builds the certificate list for printing trusted client certificates. It runs an edit action on
 * the grid owner to get the TrustedClientCertificatesIds property adapter, then hands it with the
 * carrier and icon to the wrapper, which selects the matching certificates.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PlcCertificateManager {
	internal class TrustedClientCertificatePrintController : CertificatePrintControllerBase {
		private const string TrustedClientIdsAdapterName = "TrustedClientCertificatesIds";

		internal TrustedClientCertificatePrintController(IConfigBase configBase) : base(configBase) {

		}

		protected override BrowsableCollection GetCertificates(CertificateWrapper wrapper) {
			// Without a certificate carrier, an empty collection is returned and no adapter is
			// requested.
			if (CertificateCarrier == null) {
				return new BrowsableCollection();
			}

			var trustedClientsIdsAdapter = GetTrustedClientIdsAdapter();
			return wrapper.GetSelectedCertificates(trustedClientsIdsAdapter, CertificateCarrier, CertificateIcon);
		}

		private IPropertyAdapter GetTrustedClientIdsAdapter() {
			var facade = CertificateGridOwner.HwcnBasicsFacade;
			var commandManager = facade.CreateEditActionManager();
			var data = facade.CreateEditActionData();
			data.Init(facade.FeedbackService.DefaultContext, "SelectedProperties");
			// The adapter is requested under the same name it is read back by from the property
			// container after Execute.
			data.AddItemToEdit(CertificateGridOwner).AddPropertyAdapterRequest(TrustedClientIdsAdapterName, TrustedClientIdsAdapterName);
			commandManager.Execute(data);
			return data?.PropertyContainer[TrustedClientIdsAdapterName];
		}
	}

	internal struct CertificatePropertiesPair {
		internal string PropertyName { get; set; }

		internal string HelpId { get; set; }
	}
}
