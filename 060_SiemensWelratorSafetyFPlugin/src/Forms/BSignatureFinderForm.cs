using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Utility;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Meta.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal partial class BSignatureFinderForm : Form
    {
        private readonly IEnumerable<IOfflineBlockBase> m_Blocks;
        private readonly IBSignatureCollector m_BSignatureCollector;
        private IList<IBSignatureFinder> m_Finders;

        internal BSignatureFinderForm(IEnumerable<IOfflineBlockBase> blocks, IBSignatureCollector bSignatureCollector)
        {
            // Only the blocks are checked; the collector is used as given.
            if (blocks == null)
            {
                throw new ArgumentNullException("blocks");
            }

            m_Blocks = blocks;
            m_BSignatureCollector = bSignatureCollector;

            // The controls must exist before the finders fill the combo box and the initial list
            // is shown.
            InitializeComponent();

            CreateFinders();
            ShowSignatureResult(AllBSignatures);
        }

        /// <summary>
        /// Each read calls the collector again over all blocks, so every search rescans the blocks
        /// and sorts by block name.
        /// </summary>
        private IEnumerable<IBSignatureFinderResult> AllBSignatures {
            get {
                return 
                    m_BSignatureCollector
                    .FindSignatures(m_Blocks)
                    .OrderBy(x => x.Block.Name);
            }
        }

        private void CreateFinders()
        {
            // List order sets the order of the find-method entries, and the first entry is the
            // default.
            m_Finders = 
                new List<IBSignatureFinder>()
                {
                    new BSignatureFinderByRegex("Name", x => x.Name),
                    new BSignatureFinderByRegex("UserConstantName", x => x.LocalConstantName),
                    new BSignatureFinderByValue("B-Signature", x => x.Value),
                    new BSignatureFinderByRegex("Block", x => x.Block.BlockName),
                    new BSignatureFinderByRegex("Type", x => x.SignatureType),
                    new BSignatureFinderByValue("PositionIndex", x => x.TempIndex),
                };

            m_FindMethod.Items.Clear();
            foreach(var finder in m_Finders)
            {
                m_FindMethod.Items.Add(finder.DisplayName);
            }
            // Selecting the first entry makes the combo box text match a finder before the first
            // search. With the drop-down list style the text can only be one of these names.
            m_FindMethod.SelectedIndex = 0;
        }
        /// <summary>
        /// Shows the signature result.
        /// </summary>
        /// <param name="result">The result.</param>
        private void ShowSignatureResult(IEnumerable<IBSignatureFinderResult> result)
        {
            m_ResultView.Items.Clear();
            foreach(var entry in result)
            {
                m_ResultView.Items.Add(MakeItem(entry));
            }
        }

        /// <summary>
        /// Makes the item.
        /// </summary>
        /// <param name="bSignatureFinderResult">The b signature finder result.</param>
        private ListViewItem MakeItem(IBSignatureFinderResult bSignatureFinderResult)
        {
            // Sub-items fill columns in the order of the Columns collection, not in display order.
            var item = new ListViewItem
            {
                Text = bSignatureFinderResult.Name,
                SubItems = {
                    new ListViewItem.ListViewSubItem { Text = bSignatureFinderResult.Value.ToString() } ,
                    new ListViewItem.ListViewSubItem { Text = bSignatureFinderResult.Block.BlockName },
                    new ListViewItem.ListViewSubItem { Text = bSignatureFinderResult.TempIndex.ToString() } ,
                    new ListViewItem.ListViewSubItem { Text = bSignatureFinderResult.Location },
                    new ListViewItem.ListViewSubItem { Text = bSignatureFinderResult.SignatureType },
                    new ListViewItem.ListViewSubItem { Text = bSignatureFinderResult.LocalConstantName },
                }
            };

            return item;
        }

        /// <summary>
        /// Handles the Click event of the button1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void GoClick(object sender, EventArgs e)
        {
            try
            {
                // The finder is looked up by the combo box text, so display names must be unique;
                // Single throws if none or more than one finder matches.
                var finder = m_Finders.Single(x => m_FindMethod.Text == x.DisplayName);
                // The pattern is applied to a fresh full set of signatures, not to the rows
                // currently shown.
                ShowSignatureResult(finder.FindeMatches(m_PatternBox.Text, AllBSignatures));
            }
            catch(Exception ex)
            {
                // Any error, including a bad pattern, is shown in full and the list is left as it
                // was.
                MessageBox.Show(ex.ToString(), "Zonk! Zooonk!            ZOOOOOOOOOONK!!!!!");
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the PatternBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void PatternBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Pressing Return in the pattern box runs the same search as the Go button.
                GoClick(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the Click event of the SaveButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveClick(object sender, EventArgs e)
        {
            try
            {
                if (m_SaveCSVDialog.ShowDialog() == DialogResult.OK)
                {
                    // The CSV is built from the list view before the file is opened.
                    var csv = CreateCSV();

                    using (var stream = m_SaveCSVDialog.OpenFile())
                    {
                        // Truncates an existing file so that a shorter export leaves no trailing
                        // bytes from the old contents.
                        stream.SetLength(0);
                        using (TextWriter textWriter = new StreamWriter(stream))
                        {
                            textWriter.Write(csv.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Exception occured during save of bsignature data.");
            }
        }

        /// <summary>
        /// Creates a CSV out of the search results.
        /// </summary>
        private CSVFile CreateCSV()
        {
            CSVFile csvFile = new CSVFile();
            // The header row follows the on-screen column order given by DisplayIndex.
            csvFile.AddLineData(
                m_ResultView.Columns.Cast<ColumnHeader>()
                .OrderBy(x => x.DisplayIndex)
                .Select(x => x.Text));

            // Each data row is written in the same on-screen column order as the header, one line
            // per visible list entry.
            foreach(ListViewItem item in m_ResultView.Items)
            {
                csvFile.AddLineData(
                    m_ResultView.Columns.Cast<ColumnHeader>()
                    .OrderBy(x => x.DisplayIndex)
                    .Select(x => x.Index < item.SubItems.Count ? item.SubItems[x.Index].Text : string.Empty));
            }

            return csvFile;
        }
    }
}
