/*
 * Names the side bar regions a hit test can land on, with None for no hit.
 */
namespace DevExpress.SideBar {
public enum SideBarHitTest { Group, Link, Links, UpButton, DownButton, None }
}
