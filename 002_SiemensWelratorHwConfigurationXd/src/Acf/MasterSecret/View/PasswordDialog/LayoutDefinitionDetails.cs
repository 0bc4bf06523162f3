/*
 * Collects grid row heights and column widths in the order they are added, with duplicates kept.
 * The enumerable properties expose the stored lists directly, so a caller enumerating them sees
 * values added later, and the position in each list is the row or column index.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal class LayoutDefinitionDetails
    {
        private readonly IList<double> m_RowDefintions;
        private readonly IList<double> m_ColumnDefintions;

        internal IEnumerable<double> RowDefintions => m_RowDefintions;
        internal IEnumerable<double> ColumnDefinitions => m_ColumnDefintions;

        internal LayoutDefinitionDetails()
        {
            m_ColumnDefintions = new List<double>();
            m_RowDefintions = new List<double>();
        }

        internal void DefineRowDefintion(double height)
        {
            m_RowDefintions.Add(height);
        }

        internal void DefineColumnDefintion(double width)
        {
            m_ColumnDefintions.Add(width);
        }
    }
}
