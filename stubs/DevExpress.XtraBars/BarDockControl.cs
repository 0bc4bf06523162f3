// Stands in for the DevExpress control library (no registry serves it): the area at a side of a form that
// docked bars sit in, in rows; each row holds the dockable objects (bars, dock windows) side by side.
using System.Collections;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Utils;
namespace DevExpress.XtraBars
{
    public class BarDockControl : Controls.CustomControl
    {
        private readonly ArrayList rows = new ArrayList();
        private int updateCount;

        // The bar controls docked here, in row order.
        public bool IsEmpty
        {
            get { return Controls.Count == 0; }
        }

        // The side of the form this area stands at.
        public BarDockStyle DockStyle { get; set; }

        public override bool IsVertical
        {
            get { return DockStyle == BarDockStyle.Left || DockStyle == BarDockStyle.Right; }
        }

        public ArrayList Rows
        {
            get { return rows; }
        }

        public int RowCount
        {
            get { return rows.Count; }
        }

        public DockRow GetRow(int index)
        {
            return (DockRow)rows[index];
        }

        public DockRow RowByDockable(IDockableObject dockObject)
        {
            foreach (DockRow row in rows)
            {
                if (row.Contains(dockObject)) return row;
            }
            return null;
        }

        // The index of the object's row, or -1 when it is not docked here.
        public int GetDockableDockRow(IDockableObject dockObject)
        {
            DockRow row = RowByDockable(dockObject);
            return row == null ? -1 : rows.IndexOf(row);
        }

        // Docks the object into the row of the index at the column; past the last row, or when the row
        // won't take it, into a new row.
        public void AddDockable(IDockableObject dockObject, int rowIndex, int column)
        {
            if (RowByDockable(dockObject) != null) return;
            DockRow row = rowIndex >= 0 && rowIndex < rows.Count ? GetRow(rowIndex) : null;
            if (row == null || !row.CanAddDockable(dockObject))
            {
                row = new DockRow(this);
                if (rowIndex >= 0 && rowIndex < rows.Count) rows.Insert(rowIndex, row);
                else rows.Add(row);
            }
            if (column >= 0 && column < row.ObjectCount) row.Insert(column, dockObject);
            else row.Add(dockObject);
        }

        // Takes the object out of its row; an emptied row goes unless kept.
        public void RemoveDockable(IDockableObject dockObject, bool updateLayout, bool keepEmptyRow)
        {
            DockRow row = RowByDockable(dockObject);
            if (row == null) return;
            row.Remove(dockObject);
            if (row.ObjectCount == 0 && !keepEmptyRow) rows.Remove(row);
            if (updateLayout) DockRowChanged(row);
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) DockRowChanged(null);
        }

        // Places the area at its side of the manager's form.
        public void InitDockControl(BarManager manager, BarDockStyle dockStyle)
        {
            Manager = manager;
            DockStyle = dockStyle;
            switch (dockStyle)
            {
                case BarDockStyle.Top: Dock = System.Windows.Forms.DockStyle.Top; break;
                case BarDockStyle.Bottom: Dock = System.Windows.Forms.DockStyle.Bottom; break;
                case BarDockStyle.Left: Dock = System.Windows.Forms.DockStyle.Left; break;
                case BarDockStyle.Right: Dock = System.Windows.Forms.DockStyle.Right; break;
            }
            if (manager != null && manager.Form != null && Parent != manager.Form) manager.Form.Controls.Add(this);
        }

        // Brings the area to the front of its form, so that areas updated later dock outside it.
        public void UpdateDocking()
        {
            if (Parent != null) BringToFront();
            DockRowChanged(null);
        }

        // A row changed: the area lays its bars out again, unless an update is under way.
        public virtual void DockRowChanged(DockRow row)
        {
            if (updateCount > 0) return;
            PerformLayout();
            Invalidate();
        }
    }
}
