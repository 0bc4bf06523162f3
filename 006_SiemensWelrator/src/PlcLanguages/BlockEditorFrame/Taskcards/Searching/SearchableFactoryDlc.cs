using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching
{
	/// <summary>
	/// DlcClass for <c>SearchableFactory</c>
	/// </summary>
	class SearchableFactoryDlc : DlcBase, ISearchableFactory
	{
		ISearchableFactory					m_SearchableFactory;

		#region Inherited DlcBase

		/// <summary>
		/// Create SearchableFactory object and maintain it during the attached lifetime of this Dlc class.
		/// </summary>
		protected override void Attach()
		{
			// Allow base class attach actions to be performed first
			base.Attach();

			// Load the active editor service and create the factory with it
			IActiveEditorService		activeEditorService	= WorkingContext.DlcManager.LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService, ThrowOnError.No);

			// The service is loaded without throwing on error, so if it is missing this
			// constructor throws ArgumentNullException and Attach fails.
			m_SearchableFactory	=	new SearchableFactory(activeEditorService);
		}

		/// <summary>
		/// Deletes SearchableFactory object.
		/// </summary>
		protected override void Detach()
		{
			// Release the factory
			m_SearchableFactory = null;

			// Allow base class detach actions to be performed last
			base.Detach();
		}

		#endregion

		#region ISearchableFactory Members

		/// <summary>
		/// Call m_SearchableFactory.CreateSearchable()
		/// </summary>
		ISearchable ISearchableFactory.CreateSearchable(string viewId)
		{
			// Valid only between Attach and Detach; outside that window the field is null and this
			// call throws.
			return m_SearchableFactory.CreateSearchable(viewId);
		}
		#endregion
	}
}
