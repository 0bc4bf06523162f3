/*
 * Base class that implements IAccessible explicitly. It forwards method calls and property reads
 * and writes, by name, to the static Accessor helpers, with this instance as the target.
 */
namespace DevExpress.XtraPrinting {
	using System.Drawing.Design;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Windows.Forms;
	using DevExpress.XtraPrinting.Design;
	using DevExpress.Utils.Drawing;

	public class Accessible:IAccessible {
		object IAccessible.InvokeMethod(string name, object[] args) {
			return Accessor.InvokeMethod(this, name, args);
		}
		object IAccessible.GetProperty(string name) {
			return Accessor.GetProperty(this, name);
		}
		void IAccessible.SetProperty(string name, object value) {
			Accessor.SetProperty(this, name, value);
		}
	}
}
