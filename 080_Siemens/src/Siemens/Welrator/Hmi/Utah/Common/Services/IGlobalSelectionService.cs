using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The selection of the whole engineering: the selected objects and the active view.
	/// </summary>
	public interface IGlobalSelectionService : ISelectionService
	{
		IView ActiveView { get; }
		/// <summary>The services of the view that has the focus (the focused view itself, where it provides them).</summary>
		IServiceProvider FocusServiceProvider { get; }
		void SetActiveView(object view, ViewSelectedEventArgs args);
	}
}
