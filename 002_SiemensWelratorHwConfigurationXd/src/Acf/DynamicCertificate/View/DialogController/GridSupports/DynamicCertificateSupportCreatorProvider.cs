/*
 * Acts as the factory that the browsable grid framework asks for each support object of the
 * certificate grid. The three references taken at construction are shared out: the parent
 * browsable goes to both column and browsing support, while the client parent and the row
 * collection go only to browsing support. Initialization, empty-row and context-menu supports are
 * created without state.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports
{
	internal class DynamicCertificateSupportCreatorProvider : AbstractSupportCreatorProvider
	{
		private readonly IBrowsable m_ParentBrowsable;
		private readonly BrowsableCollection m_BrowsableCollection;
		private readonly IBrowsable m_OpcUaClientsParentBrowsable;

		public DynamicCertificateSupportCreatorProvider(IBrowsable parentBrowsable, IBrowsable opcUaClientsParentBrowsable, BrowsableCollection browsableCollection)
		{
			m_ParentBrowsable = parentBrowsable;
			m_BrowsableCollection = browsableCollection;
			m_OpcUaClientsParentBrowsable = opcUaClientsParentBrowsable;
		}

		protected override IColumnSupport OnCreateColumnSupport()
		{
			// The parent is cast with as, so a parent that isn't an IConfigObject leaves the
			// column support with a null configuration object.
			return new DynamicCertificateColumnSupport(m_ParentBrowsable as IConfigObject);
		}

		protected override IBrowsingSupport OnCreateBrowsingSupport()
		{
			return new DynamicCertificateBrowsingSupport(m_ParentBrowsable, m_OpcUaClientsParentBrowsable, m_BrowsableCollection);
		}

		protected override IInitializationSupport OnCreateInitializationSupport()
		{
			return new DynamicCertificateInitializationSupport();
		}

		protected override IEmptyRowSupport OnCreateEmptyRowSupport()
		{
			// Empty rows use the standard behaviour, with clicks handled through an
			// EditingClickActionFactory.
			return new StandardEmptyRowSupport(new EditingClickActionFactory());
		}

		protected override IContextMenuSupport OnCreateContextMenuSupport()
		{
			return new DynamicCertificateContextMenuSupport();
		}
	}
}
