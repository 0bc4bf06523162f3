using System.Windows.Forms;
namespace DevExpress.SideBar {
	//----------------------------------------------------
	#region SideBarGroupEvent
	public delegate void SideBarGroupEventHandler(object sender, SideBarGroupEvent e);	
	#endregion
	//----------------------------------------------------
	#region SideBarLinkEvent
	public delegate void SideBarLinkEventHandler(object sender, SideBarLinkEvent e);	
	#endregion
}
