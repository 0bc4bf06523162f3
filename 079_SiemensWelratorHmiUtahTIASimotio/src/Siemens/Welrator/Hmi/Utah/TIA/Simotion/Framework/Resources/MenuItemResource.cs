using System;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion.Framework.Resources
{
	/// <summary>
	/// A menu item of the motion link in the workbench's menus; an active one belongs to the HMI editors
	/// and is shown only while one of them is active (the frame manager sets its visible state).
	/// </summary>
	public class MenuItemResource : MenuItemX, IActiveMenu
	{
		private readonly bool isActiveMenu;

		public MenuItemResource(IResourceGenerator generator, bool isActiveMenu)
			: base(generator)
		{
			this.isActiveMenu = isActiveMenu;
		}

		public bool IsActiveMenu
		{
			get { return this.isActiveMenu; }
		}

		public bool VisibleState
		{
			get { return this.Visibility == BarItemVisibility.Always; }
			set { this.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}
	}
}
