using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A control that edits one property value in place or in a drop-down: started on the value
	/// and its context, it reports changes of the value and is ended when the edit is done.
	/// </summary>
	public interface IHmiUITypeEditorControl
	{
		event EventHandler ValueChanged;

		IContext Context { get; set; }

		PropertyDescriptor PropertyDescriptor { get; set; }

		object Value { get; set; }

		/// <summary>The control that takes the focus and the size of the editor.</summary>
		Control BaseControl { get; }

		/// <summary>The controls of the editor that take the mouse and keys (at least the base control).</summary>
		Control[] BaseControls { get; }

		bool AutoHeight { get; set; }

		/// <summary>Whether the value needs a further editor (e.g. a dialog) beyond this control.</summary>
		bool RequireAdditionalEditor { get; }

		void Start(ITypeDescriptorContext typeContext, IContext context, object value);

		void End();

		void FocusInternal();
	}
}
