/*
 * Keeps an ordered row of dockable objects for one BarDockControl, plus a list of dock controls
 * that can be looked up by dock style. Add, Remove and Insert ignore duplicate or absent objects;
 * when they do change the list they call Changed, which reports the row to its dock control. An
 * object's bounds are read and written through the matching CustomBarControl among the dock
 * control's child controls. SqueezeBars packs the objects end to end.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using Utils = DevExpress.XtraBars.Utils;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars.Docking {
	public class DockRow {
		ArrayList objects;
		BarDockControl dockControl;
		internal Rectangle rowRect;
		ArrayList objectRects;
		int customIndex = -1;
		internal DockRow(BarDockControl dockControl) {
			this.dockControl = dockControl;
			this.rowRect = Rectangle.Empty;
			this.objects = new ArrayList();
			this.objectRects = new ArrayList();
		}
		public ArrayList ObjectRects { get { return objectRects; } }
		public Rectangle RowRect { get { return this.rowRect; } }
		public Utils.IDockableObject this[int index] { get { return objects[index] as Utils.IDockableObject; } }
		public BarDockControl DockControl { get { return dockControl; } }
		public Rectangle GetDockableRectangle(Utils.IDockableObject dockObject) {
			CustomControl bar = GetBarControl(dockObject);
			if(bar == null) return Rectangle.Empty;
			return bar.Bounds;
		}
		public void SetDockableRectangle(Utils.IDockableObject dockObject, Rectangle newRect) {
			CustomControl bar = GetBarControl(dockObject);
			if(bar == null) return;
			bar.Bounds = newRect;
		}
		/// <summary>
		/// Returns null when the object is not in this row or when no child control's Bar is that
		/// object.
		/// </summary>
		public CustomBarControl GetBarControl(Utils.IDockableObject dockObject) {
			if(!Contains(dockObject)) return null;
			foreach(CustomBarControl control in DockControl.Controls) 
				if((object)control.Bar == (object)dockObject) return control;
			return null;
		}
		/// <summary>
		/// An empty row accepts any object. Otherwise the row refuses if its first object takes the
		/// whole row or the object is already here, and both the first object and the candidate
		/// must agree to share a row.
		/// </summary>
		public bool CanAddDockable(Utils.IDockableObject dockObject) {
			if(objects.Count == 0) return true;
			if(this[0].UseWholeRow) return false;
			if(Contains(dockObject)) return false;
			if(this[0].CanUseSameRowAs(dockObject) && dockObject.CanUseSameRowAs(this[0])) return true;
			return false;
		}
		public int ObjectCount { get { return objects.Count; } }
		/// <summary>
		/// For an object already in the row, this returns its existing index without calling
		/// Changed.
		/// </summary>
		public int Add(Utils.IDockableObject dockObject) {
			if(Contains(dockObject)) return IndexOf(dockObject);
			int index = objects.Add(dockObject);
			Changed();
			return index;
		}
		public void Remove(Utils.IDockableObject dockObject) {
			if(!Contains(dockObject)) return;
			objects.Remove(dockObject);
			Changed();
		}
		public void Insert(int index, Utils.IDockableObject dockObject) {
			if(Contains(dockObject)) return;
			objects.Insert(index, dockObject);
			Changed();
		}
		public bool Contains(Utils.IDockableObject dockObject) { return objects.Contains(dockObject); }
		public int IndexOf(Utils.IDockableObject dockObject) { return objects.IndexOf(dockObject); }
		/// <summary>
		/// Swaps the object in place and does not call Changed.
		/// </summary>
		internal void Replace(Utils.IDockableObject dockObject, Utils.IDockableObject newObject) {
			int index = IndexOf(dockObject);
			if(index < 0) return;
			objects[index] = newObject;
		}
		
		protected virtual void Changed() { DockControl.DockRowChanged(this); }
		
		/// <summary>
		/// Starting at the first object's offset, each object is moved to the end of the one before
		/// it. Example: with Top docking, a first offset of 10 and widths 50, 30 and 20, the
		/// offsets become 10, 60 and 90. An object without a bar control has width 0, so the next
		/// object gets the same offset.
		/// </summary>
		internal void SqueezeBars() {
			if(objects != null && objects.Count > 0) {
				int curOffset = ((Utils.IDockableObject)objects[0]).Offset;
				foreach(Utils.IDockableObject bar in objects) {
					bar.Offset = curOffset;
					Rectangle barRect = GetDockableRectangle(bar);
					bool vertical = DockControl.DockStyle == BarDockStyle.Left || DockControl.DockStyle == BarDockStyle.Right;
					curOffset += vertical ? barRect.Height : barRect.Width;
				}				
			}
		}
		public int CustomIndex { 
			get {
				return customIndex; 
			}
			set {
				// Negative values are ignored, so once set the index cannot go back to -1.
				if(value == customIndex || value < 0) return;
				customIndex = value;
			}
		}
		public ArrayList ObjectsInRow { get { return objects; } }
	}

	[TypeConverter(typeof(ExpandableObjectConverter)), ToolboxItem(false)]
	public class BarDockControls : ArrayList {
		public new BarDockControl this[int index] { get { return (BarDockControl)base[index]; }}
		/// <summary>
		/// Returns the first dock control with that dock style, or null if none has it.
		/// </summary>
		public BarDockControl this[BarDockStyle dockStyle] { 
			get { 
				foreach(BarDockControl control in this) 
					if(control.DockStyle == dockStyle) return control;
				return null;
			}
		}
	}
}
