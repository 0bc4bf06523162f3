/*
 * Supplies the browsable grid with its root rows and with the provider that resolves parents and
 * children. Each read of BrowsableProvider creates a new DynamicCertificatesBrowsableProvider over
 * the same parent, client-parent and collection references given to the constructor. The grid is
 * always shown hierarchically.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports
{
	internal class DynamicCertificateBrowsingSupport : IBrowsingSupport
	{
		private BrowsableCollection m_BrowsableCollection;
		private IBrowsable m_OpcUaClientsParent;

		private readonly IBrowsable m_ParentBrowsable;

		public DynamicCertificateBrowsingSupport(IBrowsable parentBrowsable,
			IBrowsable opcUaClientParent, BrowsableCollection browsableCollection)
		{
			m_OpcUaClientsParent = opcUaClientParent;
			m_BrowsableCollection = browsableCollection;
			m_ParentBrowsable = parentBrowsable;
		}

		public IBrowsableCollection RootObjects
		{
			get { return m_BrowsableCollection; }
		}

		public ViewDataStructure ViewDataStructure
		{
			get { return ViewDataStructure.Hierarchical; }
		}

		public IBrowsableProvider BrowsableProvider
		{
			get
			{
				var provider = new DynamicCertificatesBrowsableProvider(m_ParentBrowsable, m_OpcUaClientsParent, m_BrowsableCollection);
				return provider;
			}
		}

		/// <summary>
		/// Sorter and filter requests are accepted and ignored, so rows keep the order of the
		/// collection.
		/// </summary>
		public void SetSorter(IBrowsingSorter sorter)
		{
		}

		public void SetFilter(IBrowsingFilter filter)
		{
		}
	}
}
