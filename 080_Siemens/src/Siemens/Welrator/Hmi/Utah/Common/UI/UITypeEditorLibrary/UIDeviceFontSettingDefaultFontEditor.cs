namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using System.Drawing.Design;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using System.ComponentModel;

	/// <summary>
	/// UIDeviceFontSettingDefaultFontEditor
	/// This font editor is only for the Device Font Setting Default font
	/// </summary>
	public class UIDeviceFontSettingDefaultFontEditor : FontEditor
	{
		/// <summary>
		/// GetFontDialogAdapter
		/// </summary>
		protected override IFontDialogAdapter GetFontDialogAdapter(IContext utahContext, ITypeDescriptorContext context)
		{
			// The property descriptor is not passed, so FontObjectProperties stays unset here.
			return new DeviceFontSettingDefaultFontAdapter(utahContext, context.Instance);
		}
	}
}
