/*
 * Collects row heights and column widths in the order they are added, so an index into either list
 * is a row or column number; the lists are exposed as sequences that the layout code sums.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.Layout
{
    internal class UserDialogLayoutDefinition
    {
        private readonly List<double> m_RowDefintions;
        private readonly List<double> m_ColumnDefintions;
        internal IEnumerable<double> RowDefintions
        {
            get
            {
                return m_RowDefintions;
            }
        }

        internal IEnumerable<double> ColumnDefinitions
        {
            get
            {
                return m_ColumnDefintions;
            }
        }

        internal UserDialogLayoutDefinition()
        {
            m_ColumnDefintions = new List<double>();
            m_RowDefintions = new List<double>();
        }
        /// <summary>
        /// Each call appends another row and never replaces one, so two calls with the same height
        /// add two rows.
        /// </summary>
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
