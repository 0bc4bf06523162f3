/*
 * Manages a BarManager's four default dock controls and re-docks its dockable objects.
 * CreateDefaultDockControls tops the dock control list up to four, initializes them as Top,
 * Bottom, Left and Right, then lays them out through UpdateDockingOrder, which the inUpdateDocking
 * flag guards against reentry. UpdateBarDocking detaches every dockable object, sorts them by row
 * and column, and reloads, re-shows or re-docks each. RemoveDefaultDockControls removes and
 * disposes every dock control.
 */
using System;
using System.Collections;

using System.ComponentModel;
using System.Windows.Forms;
namespace DevExpress.XtraBars.Utils
{
	#region BarManagerDockingHelper
	public class BarManagerDockingHelper
	{
		private BarManager manager;		
		private bool inUpdateDocking;
		public BarManagerDockingHelper(BarManager manager)
		{
			this.manager = manager;
			this.inUpdateDocking = false;
		}
		public bool InUpdateDocking
		{
			get { return inUpdateDocking; }
			set { inUpdateDocking = value; }
		}
		public BarManager Manager { get { return manager; }}
		public virtual void UpdateBarDocking()
		{
			// Every object is detached from its dock control before any is re-docked, so the
			// sorted pass below starts from undocked objects.
			foreach(IDockableObject ido in this.Manager.DockableObjects)
			{
				if(ido.DockControl != null)
					ido.DockControl.RemoveDockable(ido, false, false);
			}
			if(!this.Manager.AllowMoveBarOnToolbar)
			{
				ResetBarOffsets();
			}
			ArrayList list = new ArrayList();
			list.AddRange(this.Manager.DockableObjects);
			// Sorting a copy leaves the manager's collection order untouched; objects are handled
			// by row, then column, with -1 rows or columns last.
			list.Sort(new DockableObjectSorter());
			foreach(IDockableObject ido in list)
			{
				if(ido is BarDockWindow) ((BarDockWindow)ido).OnLoaded();
				else if(ido.DockStyle == BarDockStyle.None)
				{
					ido.VisibleChanged();
				}
				else 
				{
					ido.MakeDocking(ido.DockControl, false);
					ido.ApplyDockRowCol();
				}
			}
		}
		public virtual void CreateDefaultDockControls()
		{
			if(!this.Manager.DockingEnabled) return;
			if(Manager.Form != null)
			{
				while(Manager.DockControls.Count < 4)
				{
					BarDockControl dc = new BarDockControl();
					if(this.Manager.Form.Container != null)
					{
						this.Manager.Form.Container.Add(dc);
					}
					Manager.DockControls.Add(dc);
				}
				BarDockStyle[] ds = new BarDockStyle[4] { BarDockStyle.Top, BarDockStyle.Bottom, BarDockStyle.Left, BarDockStyle.Right };
				try
				{
					// initCount is raised around the initialization and lowered in finally, so it
					// returns to its prior value even if InitDockControl throws.
					Manager.initCount ++;
					for(int n = 0; n < 4; n ++)
					{
						Manager.DockControls[n].InitDockControl(Manager, ds[n]);
					}
				}finally
				{
					Manager.initCount --;
				}
				UpdateDockingOrder();
			}
		}
		internal void UpdateDockingOrder()
		{
			// A reentrant call made while the four dock controls are updating returns at once.
			if(inUpdateDocking) return;
			inUpdateDocking = true;
			try
			{
				if(Manager.DockControls.Count >= 4)
				{
					Manager.DockControls[BarDockStyle.Left].UpdateDocking();
					Manager.DockControls[BarDockStyle.Right].UpdateDocking();
					Manager.DockControls[BarDockStyle.Bottom].UpdateDocking();
					Manager.DockControls[BarDockStyle.Top].UpdateDocking();
				}
			}
			finally
			{
				inUpdateDocking = false;
			}
		}
		public virtual void RemoveDefaultDockControls()
		{
			for(int n = Manager.DockControls.Count - 1; n >= 0; n --)
			{
				BarDockControl dc = Manager.DockControls[n];
				// With no Form or container, only the container removal is skipped; each control
				// is still unparented and disposed.
				if(this.Manager.Form != null && this.Manager.Form.Container != null)
				{
					this.Manager.Form.Container.Remove(dc);
				}
				dc.Parent = null;
				dc.Dispose();
			}
		}
		protected virtual void ResetBarOffsets() 
		{
			foreach(object item in Manager.Bars) 
			{
				((Bar)item).Offset = 0;
			}
		}

		#region BarDockingObjectSorter
		class DockableObjectSorter : IComparer
		{
			int IComparer.Compare(object a, object b)
			{
				IDockableObject dockA = a as IDockableObject, dockB = b as IDockableObject;
				if (dockA.DockRow == dockB.DockRow)
				{
					if (dockA.DockCol == dockB.DockCol) return 0;
					// Example: with equal rows and columns 2 and -1, the result is +1, so the -1
					// column sorts after column 2.
					if (dockA.DockCol == -1) return +1;
					if (dockB.DockCol == -1) return -1;
					return Comparer.Default.Compare(dockA.DockCol, dockB.DockCol);
				}
				if (dockA.DockRow == -1) return +1;
				if (dockB.DockRow == -1) return -1;
				return Comparer.Default.Compare(dockA.DockRow, dockB.DockRow);
		}	}
		#endregion
	}
	#endregion
}
