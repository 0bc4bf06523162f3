using System;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// An item of a menu or context menu: the command it sends and how it shows.
	/// </summary>
	public interface IMenuItemResource : IResource
	{
		string CommandID { get; }
		string SnapInTypeName { get; }
		object MenuItemArgs { get; set; }
		bool Checked { get; set; }
		bool Visible { get; set; }
		bool BeginGroup { get; set; }
		string Style { get; set; }
		/// <summary>The caption as first given (before any formatting of a placeholder in it).</summary>
		string StoredText { get; }
		/// <summary>The entry's icon (an Icon or Image).</summary>
		object Icon { get; set; }
		event EventHandler Click;
	}
}
