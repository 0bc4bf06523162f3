/*
 * Names the side bar's up and down scroll buttons, or None for neither.
 */
using System.Drawing.Drawing2D;
namespace DevExpress.SideBar {
	internal enum SideBarScrollButton { Up, Down, None }
}
