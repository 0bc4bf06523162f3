using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.EditTabControl
{
	/// <summary>
	/// One tab of the edit tab control: the frame key it stands for, its shown (shortened) name,
	/// its rendered images (inactive and active) and icon, and where it was last drawn.
	/// </summary>
	public class TabClass
	{
		public TabClass(string tabID, string nameTab, Image imageTab, Image imageActiveTab, Image imageIcon)
		{
			this.TabID = tabID;
			this.NameTab = nameTab;
			this.ImageTab = imageTab;
			this.ImageActiveTab = imageActiveTab;
			this.ImageIcon = imageIcon;
		}

		public string TabID { get; }

		public string NameTab { get; set; }

		public Image ImageTab { get; set; }

		public Image ImageActiveTab { get; set; }

		public Image ImageIcon { get; set; }

		public Rectangle RectangleTab { get; set; }

		/// <summary>
		/// The control the tab belongs to.
		/// </summary>
		public EditTabControl editTabControl;
	}
}
