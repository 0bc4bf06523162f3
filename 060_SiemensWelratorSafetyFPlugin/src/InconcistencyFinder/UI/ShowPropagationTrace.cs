/*
 * Shows propagation trap results in an eleven-column list window. The constructor sets the
 * columns, and ShowPropagationTraps appends one row per result: the first six cells come from the
 * result's trap, the last five from the result itself. Repeated calls add to the earlier rows.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.UI
{
    /// <summary>
    /// Lists the results of the propagation flow: each trap with the values calculated for it.
    /// </summary>
    public class ShowPropagationTrace : Form
    {
        private readonly ListView m_List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };

        public ShowPropagationTrace()
        {
            Text = "Propagation trace";
            Width = 900;
            Height = 500;
            foreach (string column in new[] { "Context", "Type", "PE", "BI", "Index", "Variable", "Value", "EW", "D-Count", "Bi", "Bi2" })
            {
                // Eleven columns of 80 pixels take 880 of the 900-pixel form width.
                m_List.Columns.Add(column, 80);
            }
            Controls.Add(m_List);
        }

        /// <summary>One row per trap result, in the order calculated.</summary>
        public void ShowPropagationTraps(List<IPropagationTrapResult> results)
        {
            foreach (IPropagationTrapResult result in results)
            {
                // The trap may be null; the null-conditional reads below then give null for its
                // six cells, while the result's own five values are still shown.
                IPropagationTrap trap = result.Trap;
                m_List.Items.Add(new ListViewItem(new[]
                {
                    trap?.Context, trap?.Type, trap?.PE, trap?.BI, trap?.Index.ToString(CultureInfo.InvariantCulture), trap?.Variable?.Name,
                    result.Value.ToString(CultureInfo.InvariantCulture), result.Ew.ToString(CultureInfo.InvariantCulture),
                    result.DCount.ToString(CultureInfo.InvariantCulture), result.Bi.ToString(CultureInfo.InvariantCulture),
                    result.Bi2.ToString(CultureInfo.InvariantCulture)
                }));
            }
        }
    }
}
