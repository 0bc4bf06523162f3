using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The snap-in of the project languages: it opens the language view (one for the project) and
	/// keeps the view's data (the project languages, the editing and the reference language), its
	/// texts and the registration of its controls at the help system.
	/// </summary>
	public class LanguageSnapIn : SnapInBaseUI
	{
		private LanguageViewData languageViewData;
		private SafeResourceManager languageSnapInResourceManager;

		public LanguageSnapIn()
			: base(TypeResolver.TextLanguage, typeof(LanguageView), ViewOpenMode.SingleView)
		{
		}

		/// <summary>The data of the language view; made on first use from the project's managers.</summary>
		public LanguageViewData LanguageViewData
		{
			get
			{
				if (this.languageViewData == null && this.Context?.GetService(typeof(IManagerHost)) is IManagerHost managerHost)
				{
					this.languageViewData = new LanguageViewData(managerHost, this);
				}
				return this.languageViewData;
			}
		}

		public SafeResourceManager LanguageSnapInResourceManager
		{
			get { return this.languageSnapInResourceManager ?? (this.languageSnapInResourceManager = new SafeResourceManager(typeof(LanguageSnapIn))); }
		}

		/// <summary>Registers the control (its help interface) at the help system.</summary>
		public void RegisterHelpInterface(object control)
		{
			(this.Context?.GetService(typeof(IHmiHelp)) as IHmiHelp)?.RegisterHelpInterface(control);
		}

		protected override PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			if (!canCloseQuery && this.languageViewData != null)
			{
				this.languageViewData.Dispose();
				this.languageViewData = null;
			}
			return base.DoPreDetach(canCloseQuery);
		}
	}
}
