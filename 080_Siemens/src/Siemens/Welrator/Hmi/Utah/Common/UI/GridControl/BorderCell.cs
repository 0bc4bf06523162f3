using System.Collections;
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <remarks>
    /// A Border cell contains other cells. These contained cells are displayed adjacent to each other
    /// with a given width, depending upon the overall border width, which again depends upon the border 
    /// type of the cell (effect or grid cells?, position within the grid?) 
    /// </remarks>
    public class BorderCell : Cell
    {
        /// <summary>
        /// Array of Cells contained in the BorderCell
        /// </summary>
        public ArrayList ContainedCells
        {
            get { return containedCells; }
            set { containedCells = value; }
        }
        private ArrayList containedCells = new ArrayList();

        public BorderCell()
        {
        }


        /// <summary>
        /// Add a cell to the border
        /// </summary>
        /// <param name="containedCell">The Cell to add</param>
        /// <param name="neighbour">Determines the position where we add into the list</param>
        public int AddCell(Cell containedCell, Cell neighbour)
        {
            int index = 0;
            if (neighbour != null)
            {
                index = ContainedCells.IndexOf(neighbour);

                if (index == -1)
                {
                    throw new GridException("Cell neighbour not found", GridException.ReasonID.SearchFailed);
                }
            }
            else
            {
                index = ContainedCells.Count;
            }

            ContainedCells.Insert(index, containedCell);
            return index;
        }

        /// <summary>
        /// Clears contained Cell Collection, calls DetachFromEvents for contained cells and clears painters of the cells
        /// </summary>
        public void ClearContainedCellsAndDetachCellsFromEvents()
        {
            if (containedCells != null)
            {
                foreach (Cell cell in containedCells)
                {
                    if (cell.Painter != null)
                    {
                        cell.Painter.Dispose();
                    }                    
                    cell.DetachFromEvents();
                }
                containedCells.Clear();
            }
        }

        protected float overallScaleFactor = 1;

        /// <summary>
        /// This value determines the size of contained cells
        /// </summary>
        public float OverallScaleFactor
        {
            get { return overallScaleFactor; }
            set { overallScaleFactor = value; }            
        }

        #region Dispose
        /// <summary>
        /// The list is set to null after clearing, so ContainedCells returns null and AddCell fails
        /// after Dispose.
        /// </summary>
        public override void Dispose()
        {
            ClearContainedCellsAndDetachCellsFromEvents();
            containedCells = null;
            base.Dispose();
        }
        #endregion Dispose
    }
}
