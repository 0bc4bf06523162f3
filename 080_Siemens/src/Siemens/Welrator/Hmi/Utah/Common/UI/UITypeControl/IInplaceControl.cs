using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// An editor control shown in place (in a grid cell or a type control): its picture when not
	/// edited, copies of it, and an additional type editor it may offer.
	/// </summary>
	public interface IInplaceControl
	{
		UITypeEditor AdditionalTypeEditor { get; }
		bool IsAdditionalTypeEditorSupported { get; }
		bool IsInGrid { get; set; }
		bool ShowControlBitmapAlways { get; set; }
		Bitmap ControlBitmap(Control controlHolder, Size size, ITypeDescriptorContext typeContext);
		Control Copy();
		Control Copy(ICollection controlPropertiesCollection);
	}
}
