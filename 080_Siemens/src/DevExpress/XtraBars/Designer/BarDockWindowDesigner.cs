/*
 * Designer for BarDockWindow that converts its property descriptors after filtering and attaches a
 * newly created dock window to a BarManager found in the same container.
 */
namespace DevExpress.XtraBars.Designer {
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Collections;
	using System.ComponentModel;
	using DevExpress.Utils.Design;

	public class BarDockWindowDesigner : System.Windows.Forms.Design.ScrollableControlDesigner {
		BarDockWindow DockWindow { get { return Component as BarDockWindow; } }
		protected override void PostFilterProperties(IDictionary properties) {
			base.PostFilterProperties(properties);
			DXPropertyDescriptor.ConvertDescriptors(properties);
		}
		public override void InitializeNewComponent(IDictionary defaultValues) {
			base.InitializeNewComponent(defaultValues);
			// Without a container there is nothing to search; an existing Manager is kept, and the
			// result is null if the container holds no BarManager.
			if(DockWindow == null || DockWindow.Container == null) return;
			if(DockWindow.Manager == null) {
				DockWindow.Manager = DesignHelpers.GetBarManager(DockWindow.Container);
			}
		}
	}
}
