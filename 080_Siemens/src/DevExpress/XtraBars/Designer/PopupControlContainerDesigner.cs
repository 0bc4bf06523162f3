/*
 * Designer for PopupControlContainer that, on creation, links the container to a BarManager found
 * among the components of its design container.
 */
namespace DevExpress.XtraBars.Designer {
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Collections;
	using System.ComponentModel;
	
	public class PopupControlContainerDesigner : System.Windows.Forms.Design.ScrollableControlDesigner {
		PopupControlContainer ControlContainer { get { return Component as PopupControlContainer; } }
		public override void InitializeNewComponent(IDictionary defaultValues) {
			base.InitializeNewComponent(defaultValues);
			// An already assigned Manager is left alone; with no BarManager in the container it
			// stays null.
			if(ControlContainer == null || ControlContainer.Container == null) return;
			if(ControlContainer.Manager == null) {
				ControlContainer.Manager = DesignHelpers.GetBarManager(ControlContainer.Container);
			}
		}
	}
}
