using System.Linq;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    /// <summary>
    /// It handles the painting of the controls based on the controller request.It calculates the start and end positions.
    /// </summary>
    internal class PasswordDialogWindowLayout
    {
        /// <summary>
        /// Defines side padding between the controls.
        /// </summary>
        private readonly double m_Spcing;
        /// <summary>
        /// This is set by GetDialogSize. GetPosition and GetWidth dereference it, so GetDialogSize
        /// must be called first.
        /// </summary>
        private LayoutDefinitionDetails m_LayoutDefinitionDetails;

        /// <summary>
        /// Defines the main dialog width and height
        /// </summary>
        /// <param name="layoutDetails"></param>
        /// <returns></returns>
        internal ContentLayoutDetails GetDialogSize(LayoutDefinitionDetails layoutDetails)
        {
            m_LayoutDefinitionDetails = layoutDetails;
            // Sums the row definitions into X and the column definitions into Y. For example, rows
            // {20,20,30} and columns {100,50,150} give (70, 300).
            return new ContentLayoutDetails(layoutDetails.RowDefintions.Sum(p => p),
                                            layoutDetails.ColumnDefinitions.Sum(p => p)
                                            );
        }

        /// <summary>
        /// It defines start position in parent control.
        /// </summary>
        /// <param name="currentRow"></param>
        /// <param name="currentColumn"></param>
        /// <param name="rowSpan"></param>
        /// <param name="colSpan"></param>
        /// <returns></returns>
        internal ContentLayoutDetails GetPosition(int currentRow, int currentColumn, int rowSpan=0, int colSpan=0)
        {
            // Y is the vertical center of the row: the rows above it plus half of the row itself.
            // X is the width of the columns before currentColumn plus spacing.
            var height = GetPosition(currentRow, rowSpan);

            return new ContentLayoutDetails(
                 (currentColumn == 0) ? m_Spcing :
                    m_LayoutDefinitionDetails.ColumnDefinitions.Take(currentColumn).Sum(p => p) +
                    m_LayoutDefinitionDetails.ColumnDefinitions.Skip(currentColumn).Take(colSpan).Sum(p => p) / 2 + m_Spcing,
                 height
              );
        }
        
        /// <summary>
        /// It defines end position in parent control.
        /// </summary>
        /// <param name="currentColumn"></param>
        /// <param name="colSpan"></param>
        /// <returns></returns>
        internal double GetWidth (int currentColumn, int colSpan)
        {
            // Returns the width of currentColumn plus the next colSpan columns. For example,
            // columns {100,50,150} with GetWidth(0,1) give 150. An index outside the list throws.
            return m_LayoutDefinitionDetails.ColumnDefinitions.ElementAt(index:currentColumn) +
                m_LayoutDefinitionDetails.ColumnDefinitions.Skip(currentColumn+1).Take(colSpan).Sum(p => p);
        }

        /// <summary>
        /// Common method to calculate both the start and end positions.
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <param name="nextLength"></param>
        /// <returns></returns>
        private double GetPosition(int currentIndex, int nextLength)
        {
            if (currentIndex == 0 && nextLength == 0)
            { 
                // Row 0 with no span returns half of the first row height, or 0 when there are no
                // rows.
                return m_LayoutDefinitionDetails.RowDefintions.FirstOrDefault() / 2;
            }
            // A span of 0 is treated as a single row, so the later check for additionalLength > 0
            // fails only when that row's height is 0.
            nextLength = (nextLength == 0) ? 1 : nextLength;

            var height = m_LayoutDefinitionDetails.RowDefintions.Take(currentIndex).Sum(p => p);
            var additionalLength = (nextLength > 0) ? m_LayoutDefinitionDetails.RowDefintions.Skip(currentIndex).
                Take(nextLength).Sum(p => p) / 2 : 0;
           
            if (additionalLength > 0)
            {
                height += additionalLength;
            }
            else
            {
                // When the spanned rows add no height, the offset above is halved instead.
                height /= 2;
            }
            return height;
        }
    }
}
