using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// Marks a font property whose font dialog edits the font of a text object (the dialog adapters read it from the property).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class FontObjectPropertiesAttribute : Attribute
	{
		/// <summary>The smallest font size the property allows.</summary>
		public float MinFontSize { get; set; }

		/// <summary>The greatest font size the property allows.</summary>
		public float MaxFontSize { get; set; } = 72;
	}
}
