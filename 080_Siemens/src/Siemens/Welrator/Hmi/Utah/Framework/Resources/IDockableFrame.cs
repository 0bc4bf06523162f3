using System;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A frame that docks in the main window, floats or hides automatically.
	/// </summary>
	public interface IDockableFrame : IFrame, ICustomResource
	{
		Guid Guid { get; set; }
		string Caption { get; set; }
		bool Dockable { get; set; }
		bool Floating { get; set; }
		bool AutoHide { get; set; }
		int Priority { get; set; }
		string SnapInTypeName { get; }
		CustomVisibleStates CustomVisibleState { get; set; }
		void ActivateFrame();
		void SetIcon(Bitmap icon);
		void SetVisible(bool flag, bool stayVisible);
		void ShowSlide(bool flagShow);
		bool Visible { get; set; }
		/// <summary>Raised when the user shows or hides the frame.</summary>
		event UserVisibleChangedEventHandler UserVisibleChanged;
	}
}
