/*
 * Builds the certificate usage dialog controller on demand. The configuration object and tree
 * anchors given at construction are stored and handed on unchanged to each new
 * DynamicCertificateDialogController, together with a fresh CertificateUsageViewModelFactory.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController
{
	internal class CertificateUsageDialogControllerFactory : ICertificateUsageDialogControllerFactory
	{
		private readonly IConfigObject m_ConfigObject;
		private readonly IList<string> m_TreeAnchors;

		internal CertificateUsageDialogControllerFactory(IConfigObject configObject, IList<string> treeAnchors)
		{
			m_ConfigObject = configObject;
			m_TreeAnchors = treeAnchors;
		}

		/// <summary>
		/// Explicit interface implementation, so callers reach it only through
		/// ICertificateUsageDialogControllerFactory. Every call creates a new controller and view
		/// model factory, and no instance is cached.
		/// </summary>
		PropertyViewControllerBase ICertificateUsageDialogControllerFactory.CreateDialogController()
		{
			return new DynamicCertificateDialogController(m_ConfigObject, m_TreeAnchors,
				new CertificateUsageViewModelFactory());
		}
	}
}
