/*
 * Shows multi-instance signatures in a two-column list window of name and value. The constructor
 * builds the columns, and ShowSignatures appends one row per signature, so repeated calls add to
 * the earlier rows.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.UI
{
    /// <summary>
    /// Lists multi-instance signatures (the expectation values or the instance signatures) by name and value.
    /// </summary>
    public class ShowInstanceSignatures : Form
    {
        private readonly ListView m_List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };

        public ShowInstanceSignatures()
        {
            Text = "Instance signatures";
            Width = 500;
            Height = 500;
            // The two columns together take 450 of the 500-pixel form width.
            m_List.Columns.Add("Name", 300);
            m_List.Columns.Add("Value", 150);
            Controls.Add(m_List);
        }

        /// <summary>One row per signature.</summary>
        public void ShowSignatures(List<IMultiinstanceSignature> signatures)
        {
            foreach (IMultiinstanceSignature signature in signatures)
            {
                // The invariant culture keeps the value's text the same on every locale.
                m_List.Items.Add(new ListViewItem(new[] { signature.Name, signature.Value.ToString(CultureInfo.InvariantCulture) }));
            }
        }
    }
}
