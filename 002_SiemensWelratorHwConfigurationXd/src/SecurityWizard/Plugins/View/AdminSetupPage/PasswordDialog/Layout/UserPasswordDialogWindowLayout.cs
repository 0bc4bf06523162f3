/*
 * Turns a row and column layout definition into a dialog size, control offsets and widths.
 * GetDialogSize must run first, because it stores the definition that GetPosition and GetWidth
 * read. Offsets add up the rows or columns before an index plus half of the spanned ones.
 */
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout
{
    internal class UserPasswordDialogWindowLayout
    {
        private readonly double m_Spcing;
        private UserDialogLayoutDefinition m_LayoutDefinitionDetails;

        #region IUmcPasswordDialogWindowLayout members

        internal UserDialogPosition GetDialogSize(UserDialogLayoutDefinition layoutDetails)
        {
            m_LayoutDefinitionDetails = layoutDetails;

            return new UserDialogPosition(layoutDetails.RowDefintions.Sum(p => p), layoutDetails.ColumnDefinitions.Sum(p => p));
        }

        internal UserDialogPosition GetPosition(int currentRow, int currentColumn, int rowSpan =0, int colSpan=0)
        {
            var xSpacing = GetPosition(currentRow, rowSpan);

             // Column 0 gives m_Spcing; otherwise X is the sum of the preceding columns plus half
             // the colSpan columns plus m_Spcing. With widths 20,160,5,220,20, column 3 and span 0
             // give 185 plus m_Spcing.
             return new UserDialogPosition(currentColumn == 0 ? m_Spcing : m_LayoutDefinitionDetails.ColumnDefinitions.Take(currentColumn).Sum(p => p) + m_LayoutDefinitionDetails.ColumnDefinitions.Skip(currentColumn).Take(colSpan).Sum(p => p) / 2 + m_Spcing, xSpacing);
        }
        
        internal double GetWidth(int currentColumn, int colSpan)
        {
            // Width is the starting column plus the colSpan columns after it: GetWidth(0,1) gives
            // 20+160=180.
            return m_LayoutDefinitionDetails.ColumnDefinitions.ElementAt(currentColumn) + m_LayoutDefinitionDetails.ColumnDefinitions.Skip(currentColumn +1).Take(colSpan).Sum(p => p);

        }

        private double GetPosition(int currentIndex, int nextLength)
        {
            if (currentIndex == 0 && nextLength == 0)
            {
                return m_LayoutDefinitionDetails.RowDefintions.FirstOrDefault() / 2;
            }

            // A span of 0 counts as one row, so row 3 of heights 50,5,25,1 gives 80 plus 1/2,
            // which is 80.5.
            nextLength = nextLength == 0 ? 1 : nextLength;
            double position = m_LayoutDefinitionDetails.RowDefintions.Take(currentIndex).Sum(p => p);
            double nextAppend = nextLength > 0 ? (m_LayoutDefinitionDetails.RowDefintions.Skip(currentIndex).Take(nextLength).Sum(p => p)) / 2 : 0;
            if (nextAppend > 0)
            {
                position += nextAppend ;
            }
            else
            {
                position /= 2;
            }

            return position;

        }
        #endregion
    }
}
