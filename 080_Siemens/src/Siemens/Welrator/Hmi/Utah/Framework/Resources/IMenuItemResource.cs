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
		event EventHandler Click;
	}
}
