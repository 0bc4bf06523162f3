using System;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The frame's global selection and focus: the view set active by the frame, its services, and
	/// the selection of that view (its own selection service's), which may also be set directly.
	/// </summary>
	public class GlobalFocusService : LocalSelectionService, IGlobalFocusService
	{
		private ISelectionService viewSelection;

		public event EventHandler FocusedSubSelectionChanged;

		public IView ActiveView { get; private set; }

		public IServiceProvider FocusServiceProvider
		{
			get { return this.ActiveView?.ServiceProvider; }
		}

		public object SelectedText { get; set; }

		/// <summary>No view of the program gives a sub-selection: null, as where there is none.</summary>
		public IPropertyTable FocusedSubSelection
		{
			get { return null; }
		}

		public void SetActiveView(object view, ViewSelectedEventArgs args)
		{
			if (this.viewSelection != null)
			{
				this.viewSelection.SelectionChanged -= this.OnViewSelectionChanged;
			}
			this.ActiveView = view as IView;
			ISelectionService selection = this.FocusServiceProvider?.GetService(typeof(ISelectionService)) as ISelectionService;
			this.viewSelection = selection == this ? null : selection;
			if (this.viewSelection != null)
			{
				this.viewSelection.SelectionChanged += this.OnViewSelectionChanged;
			}
			this.OnViewSelectionChanged(this.viewSelection, EventArgs.Empty);
			this.FocusedSubSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnViewSelectionChanged(object sender, EventArgs e)
		{
			this.SetSelectedComponents(this.viewSelection?.GetSelectedComponents());
		}
	}
}
