/*
 * Provides a flat caption button that opens a PopupMenu below itself, and a popup menu that lists
 * a manager's toolbars. Left-clicking CheckButton toggles Down, which shows or hides DropDownMenu.
 * The menu's CloseUp event sets Down back to false, so the button pops up again however the menu
 * closes. Hovering sets Active, and OnPaint draws a sunken border when Down, a raised border when
 * Active, and the centred caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars.Customization.Helpers {
	[ToolboxItem(false)]
	public class CheckButton : Control, IBarObject {
		bool down;
		bool active;
		PopupMenu dropDownMenu;
		string caption;
		public CheckButton() {
			dropDownMenu = null;
			active = down = false;
			caption = "MyCaption";
		}
		/// <summary>
		/// Closes on lost focus and on outer clicks, but not on clicks inside the menu; Manager
		/// comes from the attached menu, or is null without one.
		/// </summary>
		bool IBarObject.ShouldCloseOnLostFocus(Control newFocus) { return true; }
		bool IBarObject.IsBarObject { get { return true; } }
		bool IBarObject.ShouldCloseMenuOnClick(MouseInfoArgs e) { return false; }
		bool IBarObject.ShouldCloseOnOuterClick(MouseInfoArgs e) { return true; }
		BarManager IBarObject.Manager { get { if(DropDownMenu != null) return DropDownMenu.Manager; return null; } }
		
		protected bool CanDown { get { return DropDownMenu != null; } }
		protected bool Down { 
			get { return down; } 
			// Any attempt to press the button without a menu is forced to false, so Down can only
			// be true while DropDownMenu is set; focus is taken before the menu opens.
			set { 
				if(!CanDown) value = false;
				if(Down == value) return;
				down = value;
				Invalidate();
				if(Down) {
					Focus();
					ShowDropDown(); 
				} else HideDropDown(); 
			} 
		}
		protected bool Active { 
			get { return active; }
			set {
				if(Active == value) return;
				active = value;
				Invalidate();
			} 
		}
		public string Caption {
			get { return caption; }
			set {
				if(Caption == value) return;
				caption = value;
				Invalidate();
			}
		}
		protected void ShowDropDown() {
			if(DropDownMenu == null) return;
			// Gives the button's bottom-left corner in screen coordinates, so the menu opens
			// directly under it; this needs Parent to be set.
			Point p = Parent.PointToScreen(new Point(Bounds.X, Bounds.Bottom));
			DropDownMenu.ShowPopup(p);
		}
		protected override void OnMouseEnter(EventArgs e) {
			Active = true;
			base.OnMouseEnter (e);
		}
		protected override void OnMouseLeave(EventArgs e) {
			Active = false;
			base.OnMouseLeave (e);
		}
		protected void HideDropDown() {
			if(DropDownMenu == null) return;
			DropDownMenu.HidePopup();
		}
		public PopupMenu DropDownMenu {
			get { return dropDownMenu; }
			set { 
				if(value == DropDownMenu) return;
				// Moves the CloseUp handler from the old menu to the new one, so only the current
				// menu can reset Down.
				if(DropDownMenu != null) DropDownMenu.CloseUp -= new EventHandler(DropDownCloseUp);
				dropDownMenu = value;
				if(DropDownMenu != null) DropDownMenu.CloseUp += new EventHandler(DropDownCloseUp);
			}
		}
		private void DropDownCloseUp(object sender, EventArgs e) {
			Down = false;
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			if(e.Button == MouseButtons.Left) {
				// Toggles, so a second left click while open closes the menu through HideDropDown.
				Down = !Down;
			}
			base.OnMouseDown (e);
		}
		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
		}
		/// <summary>
		/// Left empty on purpose: OnPaint fills the whole area itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
		}
		protected override void OnPaint(PaintEventArgs e) {
			// The cursor is hidden only when the manager asks for it, and is shown again after
			// drawing.
			bool hadCursor = BarManager.NeedHideCursor(this);
			if(hadCursor) {
				Cursor.Hide();
			}
			Rectangle r = ClientRectangle, tr;
			tr = r;
			// When Down, both the fill and the text rectangles shrink by one pixel inside the
			// sunken border. When Active, only the fill shrinks and the text keeps the full client
			// rectangle; for 80x20 the fill becomes 78x18 at (1,1).
			if(Down) {
				ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.SunkenOuter);
				r.Inflate(-1, -1);
				tr = r;
			} else if(Active) {
				ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.RaisedInner);
				r.Inflate(-1, -1);
			}
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit;
			e.Graphics.FillRectangle(SystemBrushes.Control, r);
			e.Graphics.DrawString(Caption, Font, SystemBrushes.ControlText, tr, sf);
			sf.Dispose();
			if(hadCursor) {
				Cursor.Show();
			}
		}
	}

	class ToolBarsPopup : PopupMenu {
		BarToolbarsListItem toolbarList;
		/// <summary>
		/// The list item is given the manager before it is added as this menu's only item.
		/// </summary>
		public ToolBarsPopup(BarManager manager) {
			toolbarList = new BarToolbarsListItem(true);
			toolbarList.Manager = manager;
			Manager = manager;
			this.AddItem(toolbarList);
		}
		/// <summary>
		/// The popup owns toolbarList and disposes it together with itself.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				toolbarList.Dispose();
			}
			base.Dispose (disposing);
		}
		internal BarItemLinks ItemLinks { get { return toolbarList.ItemLinks; } }
	}
}
