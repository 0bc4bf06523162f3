/*
 * Static lookups that find the first component of a given kind among a design container's
 * components, used by designers to locate the form, user control or BarManager they belong to.
 */
namespace DevExpress.XtraBars.Designer {
	using System;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel;
	
	public class DesignHelpers {
		public static Form GetForm(IContainer container) {
			return GetTypeFromContainer(container, typeof(System.Windows.Forms.Form)) as System.Windows.Forms.Form;
		}
		public static BarManager GetBarManager(IContainer container) {
			return GetTypeFromContainer(container, typeof(BarManager)) as BarManager;
		}
		public static ContainerControl GetContainerControl(IContainer container) {
			// A form found in the container takes precedence over any user control.
			if(GetForm(container) != null) return GetForm(container);
			return GetUserControl(container);
		}
		public static ContainerControl GetUserControl(IContainer container) {
			foreach(IComponent comp in container.Components) {
				ContainerControl ctrl = comp as ContainerControl;
				// A container control with no parent form is treated as the root user control; the
				// first such control in the container's component order wins.
				if(ctrl != null && ctrl.ParentForm == null) return ctrl;
			}
			return null;
		}
		protected static object GetTypeFromContainer(IContainer container, Type type) {
			if(container == null || type == null) return null;
			foreach(IComponent component in container.Components) {
				// IsInstanceOfType also matches subclasses, and the first match in component order
				// is returned.
				if(type.IsInstanceOfType(component)) return component;
			}
			return null;
		}
	}
}
