/*
 * Leaf of the search tree for one WinForms control. It counts as focused when the control or any
 * of its descendants has focus. It forwards a search to an ISearchable service that the control
 * provides, if the control is a service provider. Otherwise the base search runs over no children
 * and returns an empty result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	internal class ViewControlComponent : SearchableComponent
	{
		private readonly Control m_Control;

		public ViewControlComponent(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			m_Control = control;
		}

		public override bool Focused
		{
			get
			{
				return m_Control
					.ControlsRecursive()
					.Any(c => c.Focused);
			}
		}

		public override SearchResult SearchNext(string searchText, SearchDirection direction, SearchMode mode)
		{
			var serviceProvider = m_Control as IServiceProvider;
			if (serviceProvider != null)
			{
				var searchable = serviceProvider.GetService<ISearchable>();
				if (searchable != null)
				{
					return searchable.SearchNext(searchText, direction, mode);
				}
			}

			return base.SearchNext(searchText, direction, mode);
		}
	}
}
