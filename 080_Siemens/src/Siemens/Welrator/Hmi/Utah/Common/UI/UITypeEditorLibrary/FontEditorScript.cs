namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using System.ComponentModel;
	using System.Windows.Forms.Design;

	using Siemens.Welrator.Hmi.Utah.Common.Base;

	/// <summary>
	/// FontEditorScript
	/// This font editor is only for Script font editing
	/// Primary just limit the style to Normal.
	/// </summary>
	public class FontEditorScript : FontEditor
	{
		/// <summary>
		/// GetFontDialogAdapter
		/// </summary>
		protected override IFontDialogAdapter GetFontDialogAdapter(IContext utahcontext, ITypeDescriptorContext context)
		{
			// No context is needed. Script fonts use installed fonts with Regular style only.
			return new ScriptFontAdapter();
		}
	}
}
