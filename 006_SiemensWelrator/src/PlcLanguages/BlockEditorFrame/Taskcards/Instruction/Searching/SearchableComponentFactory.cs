/*
 * Builds the searchable tree for a palette hierarchy frame. It makes one frame component per child
 * view frame; each holds a plain component, which in turn holds one control component for the
 * view's control. The Select is deferred, so the child components are created again every time the
 * parent enumerates its children.
 */
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	internal static class SearchableComponentFactory
	{
		public static ISearchableComponent CreateHierarchyFrameComponent(IHierarchyFrame frame)
		{
			var components = frame
				.GetChildFrames<IViewFrame>()
				.Select(CreateViewFrameComponent);

			return new SearchableComponent(components);
		}

		public static ISearchableComponent CreateViewFrameComponent(IViewFrame viewFrame)
		{
			var component = CreateViewComponent(viewFrame.View);

			return new ViewFrameComponent(viewFrame, component);
		}

		public static ISearchableComponent CreateViewComponent(IView view)
		{
			var control = CreateViewControlComponent(view.Control);

			return new SearchableComponent(new[] { control });
		}

		public static ISearchableComponent CreateViewControlComponent(Control control)
		{
			return new ViewControlComponent(control);
		}

		/// <summary>
		/// Has no children, so it is never active and every search on it returns an empty result.
		/// </summary>
		public static ISearchableComponent CreateEmptyComponent()
		{
			return new SearchableComponent();
		}
	}
}
