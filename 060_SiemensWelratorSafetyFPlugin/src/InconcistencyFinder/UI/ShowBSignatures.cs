/*
 * Fills a details-mode list window with one row per B-signature. The constructor sets the title,
 * the size and ten columns, and each Show method then appends rows through AddRow, which writes
 * the instance, block, name, variable, index, value, offset, both flags and the counterpart's
 * name. Rows are only ever added, never cleared, so calling a Show method twice lists the same
 * signatures twice.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.UI
{
    /// <summary>
    /// Lists B-signatures: those belonging to the selected instance, or every cached one by instance.
    /// </summary>
    public class ShowBSignatures : Form
    {
        /// <summary>
        /// Docked to fill the form, so the list grows and shrinks with the window.
        /// </summary>
        private readonly ListView m_List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };

        public ShowBSignatures()
        {
            Text = "B-Signatures";
            Width = 900;
            Height = 500;
            foreach (string column in new[] { "Instance", "Block", "Name", "Variable", "Index", "Value", "Global offset", "Global", "No BI", "Counterpart" })
            {
                // Every column starts 85 pixels wide, so the ten columns take 850 of the 900-pixel
                // form width.
                m_List.Columns.Add(column, 85);
            }
            Controls.Add(m_List);
        }

        /// <summary>One row per signature of the instance.</summary>
        public void ShowBSignatureList(List<BSignature> signatures)
        {
            foreach (BSignature signature in signatures)
            {
                // The instance column comes from the signature's own InstanceName here.
                AddRow(signature.InstanceName, signature);
            }
        }

        /// <summary>The cached signatures, one row each, under the key they are cached by.</summary>
        public void ShowCacheBSignatures(Dictionary<string, List<BSignature>> signaturesByInstance)
        {
            foreach (KeyValuePair<string, List<BSignature>> entry in signaturesByInstance)
            {
                foreach (BSignature signature in entry.Value)
                {
                    // The dictionary key fills the instance column, whatever the signature's own
                    // InstanceName holds.
                    AddRow(entry.Key, signature);
                }
            }
        }

        private void AddRow(string instance, BSignature signature)
        {
            // Value and offset are written in the invariant culture, and a signature without a
            // counterpart gives a null last cell.
            m_List.Items.Add(new ListViewItem(new[]
            {
                instance, signature.BlockName, signature.Name, signature.VariableName, signature.Index,
                signature.Value.ToString(CultureInfo.InvariantCulture), signature.GlobalOffset.ToString(CultureInfo.InvariantCulture),
                signature.IsGlobal.ToString(), signature.NoBI.ToString(), signature.ContraPart?.Name
            }));
        }
    }
}
