/*
 * Wraps a palette view frame in the search tree. Every hit from its inner component is wrapped, so
 * that invoking it first brings the frame forward. The frame's Collapsed state is read and written
 * through compiled reflection accessors, which are built on first use and shared by all instances.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.TaskCards;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	[DebuggerDisplay("{m_ViewFrame.Caption.ToString()}")]
	internal class ViewFrameComponent : SearchableComponent, IViewFrameComponent
	{
		private const string c_IFrameInternalType = "Siemens.Automation.FrameApplication.IFrameInternal";

		private static Func<IViewFrame, bool> s_CollapsedPropertyGetter;
		private static Action<IViewFrame, bool> s_CollapsedPropertySetter;

		/// <summary>
		/// If the frame lacks the internal interface, the getter reports false and the setter does
		/// nothing. Neither caches an accessor in that case, so the lookup repeats on later calls.
		/// </summary>
		private bool Collapsed
		{
			get
			{
				if (s_CollapsedPropertyGetter == null)
				{
					var frameType = m_ViewFrame.GetInterface(c_IFrameInternalType);
					if (null == frameType)
					{
						return false;
					}

					s_CollapsedPropertyGetter = frameType.PropertyGetAccessor<bool>("Collapsed");
				}

				return s_CollapsedPropertyGetter(m_ViewFrame);
			}
			set
			{
				if (s_CollapsedPropertySetter == null)
				{
					var frameType = m_ViewFrame.GetInterface(c_IFrameInternalType);
					if (null == frameType)
					{
						return;
					}

					s_CollapsedPropertySetter = frameType.PropertySetAccessor<bool>("Collapsed");
				}

				s_CollapsedPropertySetter(m_ViewFrame, value);
			}
		}

		private readonly IViewFrame m_ViewFrame;
		private readonly ISearchableComponent m_Component;

		public ViewFrameComponent(IViewFrame viewFrame, ISearchableComponent component)
			: base(new[] { component })
		{
			if (viewFrame == null)
			{
				throw new ArgumentNullException(nameof(viewFrame));
			}

			m_ViewFrame = viewFrame;
			m_Component = component;
		}

		/// <summary>
		/// Expands a collapsed frame, switches the global task card to this frame's palette, and
		/// then focuses the frame control. The task card manager, its service and the frame control
		/// are each skipped when null.
		/// </summary>
		public void Activate()
		{
			if (Collapsed)
			{
				Collapsed = false;
			}

			var taskCardManager = m_ViewFrame.WorkingContext.DlcManager.LoadByDlcId<ITaskCardManager>(
				DlcIds.Platform.FrameApplication.TaskCardManager);

			if (taskCardManager != null)
			{
				var globalTaskCardService = taskCardManager.GetGlobalTaskCardService();

				if (globalTaskCardService != null)
				{
					globalTaskCardService.SwitchToPalette(m_ViewFrame.ViewId);
				}
			}

			if (m_ViewFrame.FrameControl != null)
			{
				m_ViewFrame.FrameControl.Focus();
			}
		}

		/// <summary>
		/// Focus inside the inner view belongs to the child, so this returns false then. Focus
		/// elsewhere in the palette, such as its own chrome, makes the frame itself focused. The
		/// base search then covers the whole inner component.
		/// </summary>
		public override bool Focused
		{
			get
			{
				if (m_Component.Active)
				{
					return false;
				}

				var palette = m_ViewFrame.FrameControl as Palette;
				if (palette == null)
				{
					return false;
				}

				return palette
					.ControlsRecursive()
					.Any(c => c.Focused);
			}
		}

		public override SearchResult SearchNext(string searchText, SearchDirection direction, SearchMode mode)
		{
			var result = base.SearchNext(searchText, direction, mode);
			if (result.IsEmpty == false)
			{
				return new ViewFrameSearchResult(this, result);
			}

			return SearchResult.Empty;
		}
	}
}
