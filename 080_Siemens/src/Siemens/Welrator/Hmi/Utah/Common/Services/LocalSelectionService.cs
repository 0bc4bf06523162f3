using System;
using System.Collections;
using System.ComponentModel.Design;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The selection of a view (its own, not the frame's): the selected objects, the first of them
	/// being the primary selection, with the selection events.
	/// </summary>
	public class LocalSelectionService : ISelectionService
	{
		private ArrayList selection = new ArrayList();

		public event EventHandler SelectionChanging;

		public event EventHandler SelectionChanged;

		public object PrimarySelection
		{
			get { return this.selection.Count > 0 ? this.selection[0] : null; }
		}

		public int SelectionCount
		{
			get { return this.selection.Count; }
		}

		public bool GetComponentSelected(object component)
		{
			return this.selection.Contains(component);
		}

		public ICollection GetSelectedComponents()
		{
			return this.selection.ToArray();
		}

		public void SetSelectedComponents(ICollection components)
		{
			this.SetSelectedComponents(components, SelectionTypes.Replace);
		}

		public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
		{
			this.SelectionChanging?.Invoke(this, EventArgs.Empty);
			this.selection = components == null ? new ArrayList() : new ArrayList(components);
			this.SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Selects only the given object (nothing where it is null).
		/// </summary>
		public void SetPrimarySelection(object primary)
		{
			this.SetSelectedComponents(primary == null ? null : new[] { primary });
		}
	}
}
