using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A control shown as the drop-down of a tool bar button.
	/// </summary>
	public interface IToolBarButtonDropDown
	{
		/// <summary>The button itself is clicked: the current value is applied again.</summary>
		void ButtonClick(object sender, object toolbarResource, object oldPropertyValue);

		/// <summary>Drops the control down below the button.</summary>
		void ShowDropDown(Control sender, object mytoolbarres, IContext Mycontext);
	}
}
