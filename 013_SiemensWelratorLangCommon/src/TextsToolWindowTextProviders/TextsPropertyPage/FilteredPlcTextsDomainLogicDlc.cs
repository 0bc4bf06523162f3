using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.Localization.TextsToolWindow;

namespace Siemens.Welrator.Lang.Common.TextsToolWindowTextProviders.TextsPropertyPage
{
	/// <summary>
	/// Text Provider to get the available texts for all PLC Elements used in a specific direct ProDiag block.
	/// </summary>
	internal class FilteredPlcTextsDomainLogicDlc : IDlc, ITextsToolWindowTextProvider, IViewDomainLogic
	{
		/// <summary>
		/// Reference to the framework domain logic which operates on the data of the frame application objects. (Field Texts, labels, ... texts of the tool window itself)
		/// This provider is used in addition to the selected PLC model.
		/// </summary>
		private ITextsToolWindowTextProvider m_FrameApplicationTextsToolWindowTextProvider;

		/// <inheritdoc/>
		public ITextsToolWindowTextProvider FrameApplicationTextsToolWindowTextProvider
		{
			get
			{
				// Loaded lazily on first use; if the load fails the property stays null and the
				// load is retried on the next access.
				if (m_FrameApplicationTextsToolWindowTextProvider == null)
					m_FrameApplicationTextsToolWindowTextProvider = m_WorkingContext.DlcManager.Load("Siemens.Automation.FrameApplication.Localization.TextsToolWindow.ProjectTextsToolWindowDomainLogicDlc") as ITextsToolWindowTextProvider;

				return m_FrameApplicationTextsToolWindowTextProvider;
			}
		}

		/// <summary>
		/// Working context of this DLC instance.
		/// </summary>
		private IWorkingContext m_WorkingContext;

		/// <inheritdoc/>
		PreDetachResults IDlc.CanUnload => PreDetachResults.Forbidden;

		/// <inheritdoc/>
		string IDlc.ClassName => GetType().FullName;

		/// <inheritdoc/>
		IWorkingContext IDlc.WorkingContext => m_WorkingContext;

		/// <inheritdoc/>
		bool IDlc.Attach(IWorkingContext workingContext)
		{
			if (workingContext == null)
				return false;

			m_WorkingContext = workingContext;
			return true;
		}

		/// <inheritdoc/>
		IDlc IDlc.Clone(IWorkingContext workingContext)
		{
			// Cloning is not supported; returning null hands no copy to the caller.
			return null;
		}

		/// <inheritdoc/>
		void IDlc.Detach()
		{
			if (m_FrameApplicationTextsToolWindowTextProvider != null)
			{
				// Only providers that were actually loaded are unloaded, and the fields are reset
				// so a later access would load them again.
				m_WorkingContext.DlcManager.Unload(m_FrameApplicationTextsToolWindowTextProvider);
				m_FrameApplicationTextsToolWindowTextProvider = null;
			}
			if (m_ProjectTextsToolWindowDomainLogicDlc != null)
			{
				m_WorkingContext.DlcManager.Unload(m_ProjectTextsToolWindowDomainLogicDlc);
				m_ProjectTextsToolWindowDomainLogicDlc = null;
			}
		}

		/// <inheritdoc/>
		void IDlc.PostAttach()
		{
			// nothing to do for post attach.
		}

		/// <inheritdoc/>
		void IDlc.PreDetach()
		{
			// nothing to do for pre detach.
		}

		/// <inheritdoc/>
		void IViewDomainLogic.SetView(IView view)
		{
            //nothing to do
		}

		/// <inheritdoc/>
		void IViewDomainLogic.SetPayload(object payload)
		{
            //nothing to do
		}

		/// <summary>
		/// Text Provider to get available texts provided by the Plc data of this <c>TIA Openness</c> composition.
		/// </summary>
		private ITextsToolWindowTextProvider m_ProjectTextsToolWindowDomainLogicDlc;

		/// <summary>
		/// Reference to the project-specific domain logic which operates on the data of the selected PLC model.
		/// </summary>
		private ITextsToolWindowTextProvider ProjectTextsToolWindowDomainLogicDlc
		{
			get
			{
				// The add-on module may be missing, in which case the cast gives null and the
				// callers fall back.
				if (m_ProjectTextsToolWindowDomainLogicDlc == null)
					m_ProjectTextsToolWindowDomainLogicDlc = this.m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.TextsToolWindowTextProviders.AllPlcTextsSelection.TextsPropertyPage.FilteredPlcTextsDomainLogicDlc")
						as ITextsToolWindowTextProvider;

				return m_ProjectTextsToolWindowDomainLogicDlc;
			}
		}

		/// <inheritdoc/>
		IBrowsableCollection ITextsToolWindowTextProvider.GetTextsForSelectedBrowsables(GetTextsForSelectedBrowsablesParams parameters)
		{
			// The project provider takes priority; the frame application provider is consulted
			// only when the project one cannot be loaded.
			if (ProjectTextsToolWindowDomainLogicDlc != null)
			{
				return ProjectTextsToolWindowDomainLogicDlc.GetTextsForSelectedBrowsables(parameters);
			}

			// Old behaviour as fallback for non existing project on plc dlc
			if (FrameApplicationTextsToolWindowTextProvider != null)
			{
				return FrameApplicationTextsToolWindowTextProvider.GetTextsForSelectedBrowsables(parameters);
			}

			// With neither provider available, an empty collection is returned instead of null.
			return new BrowsableCollection();
		}
	}
}
