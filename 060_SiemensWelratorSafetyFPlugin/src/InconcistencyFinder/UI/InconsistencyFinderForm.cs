/*
 * Windows Forms view that shows, for a selected block instance, a grid of current and start values
 * with decoded, error-syndrome and analysis columns, plus an optional call-history tree. FillForm
 * creates a MainPresenter for this form, gives it the signature, instance, BI and expectation
 * lists, fills the instance combo box and sets up the two-row grid header. User actions are not
 * handled here: they are raised as events such as StartParsingClicked for subscribers, and callers
 * write results back through the public setters and the exposed grid, tree, image list and combo
 * box. The radio buttons and check boxes only change which columns and rows of the filled grid are
 * visible. The combo box and the tree are kept in step, and every combo change raises
 * StartParsingClicked.
 */
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.UI
{
    /// <summary>Class of the InconsistencyFinderForm</summary>
    public class InconsistencyFinderForm : Form, IInconsistencyFinderForm, IForm
    {
        /// <summary>
        /// Instance list from FillForm; it is only stored when bSignatures is non-null, and it is
        /// shared with the presenter, the combo box items and MenuSaveAnalyse_Click.
        /// </summary>
        private List<IIDB> m_Multiinstances;
        /// <summary>
        /// Created in FillForm only when bSignatures is non-null, so TreeViewCallHistory_DrawNode
        /// depends on FillForm having run with signatures before tagged nodes are drawn.
        /// </summary>
        private MainPresenter m_MainPresenter;
        /// <summary>
        /// True only while TreeViewCallHistory_NodeMouseClick sets the combo index, so the
        /// selection handler does not expand the node the user just clicked.
        /// </summary>
        private bool m_BNodeClicked;

        private System.ComponentModel.IContainer m_Components;
        private DataGridView m_DataGridViewResult;
        private TextBox m_TextBoxBIValue;
        private Label m_Label1;
        private Label m_IdbPath;
        private Label m_BSignaturePath;
        private Label m_Label5;
        private Label m_Label6;
        private Panel m_Panel2;
        private RadioButton m_RadionButtonShowActInitValues;
        private RadioButton m_RadionButtonShowInitValues;
        private RadioButton m_RadionButtonShowActValues;
        private Panel m_Panel3;
        private RadioButton m_RadionButtonShowAll;
        private RadioButton m_RadionButtonShowErrorsOnly;
        private Label m_Label4;
        private Label m_Label9;
        private GroupBox m_GroupBox1;
        /// <summary>
        /// Instance selector combo box; each item text is either "(path)" or "name (path)", and
        /// SearchTree and FindStringExact match tree node texts against these same strings.
        /// </summary>
        private ComboBox m_CheckBoxInstanceName;
        /// <summary>
        /// Check box whose state callers read through IsForceChecked; FillCallerHistory hides it
        /// when a call history is shown.
        /// </summary>
        private CheckBox m_RadionButtonForceBI;
        private MenuStrip m_MenuStrip1;
        private ToolStripMenuItem m_MenuIDB;
        private ToolStripMenuItem m_DeleteToolStripMenuItem;
        private ToolStripMenuItem m_MenuBSig;
        private ToolStripMenuItem m_AddToolStripMenuItem1;
        private ToolStripMenuItem m_RemoveToolStripMenuItem;
        private ToolStripMenuItem m_MenuPropagationsfluss;
        private ToolStripMenuItem m_CalculateToolStripMenuItem;
        private ToolStripMenuItem m_MenuShowPropflow;
        private ToolStripMenuItem m_DeleteCacheToolStripMenuItem;
        private ToolStripMenuItem m_MenuShowBSignatures;
        private ToolStripMenuItem m_MenuAdd;
        private ToolStripMenuItem m_MenueAddIDB;
        private ToolStripMenuItem m_BSignaturenToolStripMenuItem1;
        private Label m_Label2;
        private ToolStripMenuItem m_BSignaturenHinzufügenToolStripMenuItem;
        private ToolStripMenuItem m_BSignaturenLöschenToolStripMenuItem;
        private ToolStripMenuItem m_MenuIDBStruktur;
        private TextBox m_TextBoxDValue;
        private TextBox m_TextBoxCycleValue;
        private TextBox m_TextBoxLnDValue;
        private ToolStripMenuItem m_ExpectedValuesToolStripMenuItem;
        private ToolStripMenuItem m_MenuShowExpectVal;
        private ToolStripMenuItem m_AddToolStripMenuItem;
        private ToolStripMenuItem m_BIsToolStripMenuItem;
        private ToolStripMenuItem m_MenuShowBIValues;
        private ToolStripMenuItem m_AddToolStripMenuItem2;
        private ToolStripMenuItem m_OpenToolStripMenuItem;
        private ToolStripMenuItem m_SaveToolStripMenuItem;
        private ToolStripMenuItem m_MenuShowBSigCache;
        private ToolStripMenuItem m_RestartToolStripMenuItem;
        private ToolStripMenuItem m_MenuReloadValues;
        private TreeView m_TreeViewCallHistory;
        private ImageList m_ImageListCallHistoryIcons;
        private SplitContainer m_SplitContainerMain;
        private Panel m_Panel1;
        private Button m_ButtonRunInconsitencyCheck;
        private CheckBox m_CheckBoxShowHex;
        /// <summary>
        /// Grid columns 0 to 16 in AddRange order: 0 is the variable, 1 to 8 belong to current
        /// values and 9 to 16 to start values, each half as four header pairs that
        /// DataGridViewResultPaint labels.
        /// </summary>
        private DataGridViewTextBoxColumn m_Variable;
        private DataGridViewTextBoxColumn m_CurrentValueUncoded;
        private DataGridViewTextBoxColumn m_CurrentValueCoded;
        private DataGridViewTextBoxColumn m_TrueUncodedCurrentInvA;
        private DataGridViewTextBoxColumn m_TrueUncodedCurrent;
        /// <summary>
        /// Image column whose cell tooltip marks a row as failing; the errors-only filters hide
        /// rows where this tooltip is empty.
        /// </summary>
        private DataGridViewImageColumn m_MatchingUncodedCurrentValue;
        private DataGridViewTextBoxColumn m_TrueCodedCurrent;
        private DataGridViewTextBoxColumn m_CorrectCodedCurrentValue;
        private DataGridViewTextBoxColumn m_CorrectCodedCurrentANBD;
        private DataGridViewTextBoxColumn m_StartValueUncoded;
        private DataGridViewTextBoxColumn m_StartValueCoded;
        private DataGridViewTextBoxColumn m_TrueUncodedStartInvA;
        private DataGridViewTextBoxColumn m_TrueUncodedStart;
        private DataGridViewImageColumn m_MatchingUncodedStartValue;
        private DataGridViewTextBoxColumn m_TrueCodedStart;
        private DataGridViewTextBoxColumn m_CorrectCodedStartValue;
        private DataGridViewTextBoxColumn m_CorrectCodedStartANBD;
        private TextBox m_TextBoxPLocalValue;
        private TextBox m_TextBoxPELocalValue;
        private Label m_Label3;
        private Label m_Label7;
        private PictureBox m_PictureBox;
        private ToolTip m_ToolTip;
        private MenuStrip m_MenuStrip2;
        private ToolStripMenuItem m_MenuFile;
        private ToolStripMenuItem m_MenuSaveAnalyse;
        /// <summary>
        /// When checked, VisibleColumns hides the analysis columns, leaving only the variable, the
        /// raw values and the two match columns.
        /// </summary>
        private CheckBox m_CheckBoxSimple;
        /// <summary>
        /// Shows image 6 of the icon list when SetISig reports a possibly skipped block, otherwise
        /// a 1x1 blank bitmap.
        /// </summary>
        private PictureBox m_PictureBoxSkipIDB;

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised with no subscribers and
        /// without a null check.
        /// </summary>
        public event EventHandler<EventArgs> ShowBSignaturesClicked = delegate { };
        public event EventHandler<EventArgs> StartParsingClicked = delegate { };
        public event EventHandler<EventArgs> AddIDB = delegate { };
        public event EventHandler<EventArgs> ShowPropagationTrace = delegate { };
        public event EventHandler<EventArgs> LoadForceVariables = delegate { };
        public event EventHandler<EventArgs> ShowExpectationValues = delegate { };
        public event EventHandler<EventArgs> ShowBIValues = delegate { };
        public event EventHandler<EventArgs> ShowCacheBSignatures = delegate { };
        public event EventHandler<EventArgs> ReloadActValues = delegate { };
        public event EventHandler<EventArgs> WindowClosed = delegate { };

        /// <summary>
        /// Only builds the controls; FillForm must follow before the grid, combo box and tree carry
        /// any data.
        /// </summary>
        public InconsistencyFinderForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Decides whether a column may be shown under the Simple check box; the radio handlers
        /// first decide the value range and call this for the columns they keep.
        /// </summary>
        private bool VisibleColumns(int index)
        {
            // The ten analysis columns: indexes 3, 4, 6, 7, 8 for current values and 11, 12, 14,
            // 15, 16 for start values.
            if (index == m_DataGridViewResult.Columns["m_trueUncodedCurrentInvA"].Index ||
                index == m_DataGridViewResult.Columns["m_trueUncodedCurrent"].Index ||
                index == m_DataGridViewResult.Columns["m_trueCodedCurrent"].Index ||
                index == m_DataGridViewResult.Columns["m_correctCodedCurrentValue"].Index ||
                index == m_DataGridViewResult.Columns["m_correctCodedCurrentANBD"].Index ||
                index == m_DataGridViewResult.Columns["m_trueUncodedStartInvA"].Index ||
                index == m_DataGridViewResult.Columns["m_trueUncodedStart"].Index ||
                index == m_DataGridViewResult.Columns["m_trueCodedStart"].Index ||
                index == m_DataGridViewResult.Columns["m_correctCodedStartValue"].Index ||
                index == m_DataGridViewResult.Columns["m_correctCodedStartANBD"].Index)
            {
                if (m_CheckBoxSimple.Checked)
                {
                    return false;
                }
            }

            // Every other column (variable, uncoded, coded and the two match image columns) stays
            // visible in both modes.
            return true;
        }

        /// <summary>
        /// Filling of all the GUI-components after parsing.
        /// </summary>
        /// <param name="multiinstances"></param>
        /// <param name="bSignatures"></param>
        /// <param name="instanceBList"></param>
        /// <param name="expectationValueList"></param>
        public void FillForm(List<IIDB> multiinstances, List<BSignature> bSignatures,
             IEnumerable<BSignature> instanceBList, IEnumerable<BSignature> expectationValueList,
            IEnumerable<Variable> sysInfoVars, bool offline)
        {

            #region Fill member variables
            // The presenter and the instance list are only set when signatures are given; the
            // later blocks then use whatever m_MainPresenter holds.
            if (bSignatures != null)
            {
                m_MainPresenter = new MainPresenter(this);
                m_Multiinstances = multiinstances;
            }

            if (bSignatures != null)
            {
                m_MainPresenter.AddToInstanceSignatures(bSignatures, string.Empty);
            }

            if (m_Multiinstances != null)
            {
                m_MainPresenter.SetMultiinstances(m_Multiinstances);

                foreach (var item in m_Multiinstances)
                {
                    // Instances without a B-signature are listed as "(path)"; the others as "name
                    // (path)", the form that TreeViewCallHistory_DrawNode parses back into the
                    // path.
                    if (string.IsNullOrEmpty(item.BelongingBsignature))
                    {
                        m_CheckBoxInstanceName.Items.Add("(" + item.Path + ")");
                    }
                    else
                    {
                        string sVariable = item.BelongingBsignature;
                        // Four signature names are shown under another name in the list; any other
                        // name is used unchanged, e.g. "F_SCA_I" with path P becomes "F_SCALE
                        // (P)".
                        if (item.BelongingBsignature.Equals("F_2H_EN"))
                        {
                            sVariable = "F_TWO_H_EN";
                        }
                        else if (item.BelongingBsignature.Equals("F_1oo2DI"))
                        {
                            sVariable = "F_EV1oo2DI";
                        }
                        else if (item.BelongingBsignature.Equals("F_SCA_I"))
                        {
                            sVariable = "F_SCALE";
                        }
                        else if (item.BelongingBsignature.Equals("F_SCA_D"))
                        {
                            sVariable = "F_SCALE_D";
                        }

                        m_CheckBoxInstanceName.Items.Add(sVariable + " (" + item.Path + ")");
                    }
                }
            }

            if (instanceBList != null)
            {
                m_MainPresenter.SetBIs(instanceBList);
            }

            if (expectationValueList != null)
            {
                m_MainPresenter.SetExpecationValues(expectationValueList);
            }
            #endregion

            #region Get values of real parsing
            if (bSignatures != null)
            {
                m_MainPresenter.AddGlobalWiring(bSignatures);

                // Needs at least one combo item, or setting index 0 throws; when the index
                // changes, CheckBoxInstanceName_SelectedIndexChanged runs and raises
                // StartParsingClicked as well.
                m_CheckBoxInstanceName.SelectedIndex = 0;
                StartParsingClicked(null, null);
            }

            if (sysInfoVars != null)
            {
                // Runs after the parsing request, so the trap list is calculated once the global
                // wiring has been added.
                m_MainPresenter.CalculateTrapVariableList(sysInfoVars);
            }

            #endregion

            #region apply GUI configurations
            // Gives every column the same starting width of 60 before the header is set up.
            for (int i = 0; i < m_DataGridViewResult.ColumnCount; i++)
            {
                m_DataGridViewResult.Columns[i].Width = 60;
            }

            m_DataGridViewResult.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            // Doubles the header height so each header cell has two rows: the group caption above
            // and the column caption below.
            m_DataGridViewResult.ColumnHeadersHeight = m_DataGridViewResult.ColumnHeadersHeight * 2;
            // Keeps the column caption in the lower half, because DataGridViewResultCellPainting
            // only paints that half.
            m_DataGridViewResult.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.BottomCenter;

            // These four handlers draw and refresh the upper header row; they are attached here,
            // not in InitializeComponent, so the merged header only appears after FillForm.
            m_DataGridViewResult.CellPainting += new DataGridViewCellPaintingEventHandler(DataGridViewResultCellPainting);
            m_DataGridViewResult.Paint += new PaintEventHandler(DataGridViewResultPaint);
            m_DataGridViewResult.Scroll += new ScrollEventHandler(DataGridViewResultScroll);
            m_DataGridViewResult.ColumnWidthChanged += new DataGridViewColumnEventHandler(DataGridViewResultColumnWidthChanged);
            #endregion

            // A tree filled by a caller (through GetcallHistory) switches to the call-history
            // layout: the second menu strip, shown only when not offline, and the tree panel.
            if (m_TreeViewCallHistory.Nodes.Count > 0)
            {
                MainMenuStrip = m_MenuStrip2;
                m_MenuStrip1.Visible = false;
                m_MenuStrip2.Visible = !offline;
                FillCallerHistory();
            }
            else
            {
                // Without a call history, the first menu strip is used and the tree panel stays
                // hidden.
                MainMenuStrip = m_MenuStrip1;
                m_MenuStrip2.Visible = false;
                m_SplitContainerMain.Panel1.Hide();
            }
        }

        private void ButtonRunInconsitencyCheck_Click(object sender, EventArgs e)
        {
            StartParsingClicked(sender, e);
        }

        public TreeView GetcallHistory()
        {
            return m_TreeViewCallHistory;
        }

        public DataGridView GetDataGridView()
        {
            return m_DataGridViewResult;
        }

        public ImageList GetImageList()
        {
            return m_ImageListCallHistoryIcons;
        }

        /// <summary>
        /// Makes BI read-only with the read-only colour, hides the force check box and the run
        /// button, and uncollapses the tree panel.
        /// </summary>
        private void FillCallerHistory()
        {
            m_TreeViewCallHistory.ExpandAll();
            // Checking this radio raises RadioButtonShowActValues_CheckedChanged, so the grid is
            // limited to the current-value columns.
            m_RadionButtonShowActValues.Checked = true;
            m_TextBoxBIValue.BackColor = SystemColors.Info;
            m_TextBoxBIValue.ReadOnly = true;
            m_RadionButtonForceBI.Visible = false;
            m_ButtonRunInconsitencyCheck.Visible = false;
            m_SplitContainerMain.Panel1Collapsed = false;
            m_SplitContainerMain.Panel1.Show();
        }

        /// <summary>
        /// Disposes the form, then raises WindowClosed with the form as sender and the close
        /// arguments.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Dispose();
            WindowClosed(this, e);
        }

        /// <summary>
        /// Reads the BI box as hexadecimal, e.g. "1F" gives 31; if TryParse fails the out value is
        /// 0, so 0 is returned.
        /// </summary>
        public int GetISig()
        {
            long ISig;
            long.TryParse(m_TextBoxBIValue.Text.Trim(), NumberStyles.AllowHexSpecifier, Thread.CurrentThread.CurrentCulture, out ISig);
            // The parsed long is narrowed to int.
            return (int)ISig;
        }

        /// <summary>
        /// Setting RowCount to 0 removes the rows before the data source is detached.
        /// </summary>
        public void ClearDataGridView()
        {
            m_DataGridViewResult.RowCount = 0;
            m_DataGridViewResult.DataSource = null;
        }

        public void SetDnD(string dnD)
        {
            m_TextBoxDValue.Text = dnD;
        }

        public void SetCycles(string cycles) { m_TextBoxCycleValue.Text = cycles; }
        public void SetLnD(string lnD) { m_TextBoxLnDValue.Text = lnD; }

        /// <summary>
        /// The BI text is always replaced; the skip icon and its tooltip are set on a skip and
        /// cleared otherwise, so the old marker does not stay after the next call.
        /// </summary>
        public void SetISig(string bi, bool isSkip)
        {
            m_TextBoxBIValue.Text = bi;
            string sTooltip = "";

            if (isSkip)
            {
                m_PictureBoxSkipIDB.Image = this.GetImageList().Images[6];
                sTooltip = "Baustein möglicherweise übersprungen";
            }
            else
            {
                // A 1x1 empty bitmap clears the picture box, and the empty tooltip below removes
                // the old hint.
                m_PictureBoxSkipIDB.Image = new Bitmap(1, 1);
            }

            m_ToolTip.SetToolTip(m_PictureBoxSkipIDB, sTooltip);
        }

        /// <summary>
        /// iImage -1 clears the picture and both texts; 0 to 2 shows image 5 + iImage, e.g. 2 shows
        /// image 7, the same offset TreeViewCallHistory_DrawNode uses.
        /// </summary>
        public void SetProp(string sPLocal, string sPELocal, int iImage)
        {
            string tooltip = "";
            if (iImage == -1)
            {
                m_PictureBox.Image = new Bitmap(1, 1);
                m_TextBoxPLocalValue.Text = m_TextBoxPELocalValue.Text = "";
            }
            else
            {
                if (iImage > 0)
                {
                    // A tooltip is only set when the two local values differ or the first is null;
                    // iImage 1 picks the first German text, any higher value the second.
                    if (sPLocal == null || !sPLocal.Equals(sPELocal))
                    {
                        tooltip = iImage == 1 ? "Möglicher Unter/Überlauf im Baustein" : "Nicht spezifizierbare Fehlerursache";
                    }
                }
                m_PictureBox.Image = GetImageList().Images[5 + iImage];
                m_TextBoxPLocalValue.Text = sPLocal;
                m_TextBoxPELocalValue.Text = sPELocal;
            }

            m_ToolTip.SetToolTip(m_PictureBox, tooltip);
        }

        /// <summary>
        /// Paints the upper header row: each call spans the column it starts at and the next one,
        /// so eight captions cover columns 1 to 16.
        /// </summary>
        private void DataGridViewResultPaint(object sender, PaintEventArgs e)
        {
            // first header
            PaintHeader(e, null, 0);
            PaintHeader(e, "Aktualwerte CPU", 1);
            PaintHeader(e, "Decodierte Werte", 3);
            // In Simple mode the syndrome caption is left out and only the start column's upper
            // half is filled.
            PaintHeader(e, (m_CheckBoxSimple.Checked) ? null : "Fehlersyndrom", 5);
            PaintHeader(e, "Analysehilfen", 7);

            // second header
            PaintHeader(e, "Startwerte IDB", 9);
            PaintHeader(e, "Decodierte Werte", 11);
            PaintHeader(e, (m_CheckBoxSimple.Checked) ? null : "Fehlersyndrom", 13);
            PaintHeader(e, "Analysehilfen", 15);
        }

        /// <summary>
        /// Builds the upper-half rectangle of the pair, inset by one pixel, e.g. two 60-pixel
        /// columns with a 40-pixel header give 118 by 18 pixels.
        /// </summary>
        private void PaintHeader(PaintEventArgs e, string header, int start)
        {
            Rectangle rect = m_DataGridViewResult.GetCellDisplayRectangle(start, -1, true);
            // With no caption the second column's width is not added, so only the start column is
            // cleared.
            int width = (header == null) ? 0 : m_DataGridViewResult.GetCellDisplayRectangle(start + 1, -1, true).Width;
            rect.X += 1;
            rect.Y += 1;
            rect.Width = rect.Width + width - 2;
            rect.Height = (rect.Height / 2) - 2;
            using (var backBrush = new SolidBrush(m_DataGridViewResult.ColumnHeadersDefaultCellStyle.BackColor))
            {
                e.Graphics.FillRectangle(backBrush, rect);
            }

            if (header == null)
            {
                return;
            }

            using (var lineBrush = new SolidBrush(SystemColors.ControlDark))
            using (var linePen = new Pen(lineBrush, DpiAwarenessHelper.GetScaledValue(1f)))
            using (var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (var textBrush = new SolidBrush(m_DataGridViewResult.ColumnHeadersDefaultCellStyle.ForeColor))
            {
                // Underlines the caption at the bottom of the upper half, with the line width
                // scaled for DPI.
                e.Graphics.DrawLine(linePen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                e.Graphics.DrawString(header, m_DataGridViewResult.ColumnHeadersDefaultCellStyle.Font,
                textBrush, rect, format);
            }
        }

        /// <summary>
        /// The merged captions depend on column positions, so after a width change the upper header
        /// strip is invalidated and repainted.
        /// </summary>
        private void DataGridViewResultColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            Rectangle rtHeader = this.m_DataGridViewResult.DisplayRectangle;
            rtHeader.Height = this.m_DataGridViewResult.ColumnHeadersHeight / 2;
            this.m_DataGridViewResult.Invalidate(rtHeader);
        }

        /// <summary>
        /// Scrolling moves the columns, so the upper header strip is invalidated in the same way.
        /// </summary>
        private void DataGridViewResultScroll(object sender, ScrollEventArgs e)
        {
            Rectangle rtHeader = this.m_DataGridViewResult.DisplayRectangle;
            rtHeader.Height = this.m_DataGridViewResult.ColumnHeadersHeight / 2;
            this.m_DataGridViewResult.Invalidate(rtHeader);
        }

        /// <summary>
        /// For header cells only (row -1, not the top-left cell), paints background and caption
        /// into the lower half and marks the event handled, so the default painting does not cover
        /// the upper half drawn by DataGridViewResultPaint.
        /// </summary>
        private void DataGridViewResultCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == -1 && e.ColumnIndex > -1)
            {
                Rectangle rectBac = e.CellBounds;
                rectBac.Y += e.CellBounds.Height / 2;
                rectBac.Height = e.CellBounds.Height / 2;

                e.PaintBackground(rectBac, true);
                e.PaintContent(rectBac);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows only the variable and current-value columns (0 to 8), hiding 9 to 16; a Simple
        /// check can still hide analysis columns within that range.
        /// </summary>
        private void RadioButtonShowActValues_CheckedChanged(object sender, EventArgs e)
        {
            // When another radio of the range group is the checked one, its handler is run; when
            // errors-only is active, the row filter is run again, since it depends on which value
            // range is selected.
            if (m_RadionButtonShowActInitValues.Checked)
            {
                RadioButtonShowActInitValues_CheckedChanged(sender, e);
            }
            else if (m_RadionButtonShowErrorsOnly.Checked)
            {
                RadioButtonShowErrorOnly_CheckedChanged(sender, e);
            }

            foreach (DataGridViewColumn column in m_DataGridViewResult.Columns)
            {
                if (column.Index > m_DataGridViewResult.Columns["m_correctCodedCurrentANBD"].Index)
                {
                    column.Visible = false;
                }
                else
                {
                    column.Visible = VisibleColumns(column.Index);
                }
            }
        }

        /// <summary>
        /// Shows the variable and the start-value columns: columns 1 to 8 are hidden, column 0 and
        /// 9 to 16 go through VisibleColumns.
        /// </summary>
        private void RadioButtonShowInitValues_CheckedChanged(object sender, EventArgs e)
        {
            if (m_RadionButtonShowActInitValues.Checked)
            {
                RadioButtonShowActInitValues_CheckedChanged(sender, e);
            }
            else if (m_RadionButtonShowErrorsOnly.Checked)
            {
                RadioButtonShowErrorOnly_CheckedChanged(sender, e);
            }

            foreach (DataGridViewColumn column in m_DataGridViewResult.Columns)
            {
                if ((column.Index > m_DataGridViewResult.Columns["m_Variable"].Index) &&
                    (column.Index <= m_DataGridViewResult.Columns["m_correctCodedCurrentANBD"].Index))
                {
                    column.Visible = false;
                }
                else
                {
                    column.Visible = VisibleColumns(column.Index);
                }
            }
        }

        /// <summary>
        /// Shows both ranges, so every column only depends on the Simple check box.
        /// </summary>
        private void RadioButtonShowActInitValues_CheckedChanged(object sender, EventArgs e)
        {
            if (m_RadionButtonShowErrorsOnly.Checked)
            {
                RadioButtonShowErrorOnly_CheckedChanged(sender, e);
            }

            foreach (DataGridViewColumn column in m_DataGridViewResult.Columns)
            {
                column.Visible = VisibleColumns(column.Index);
            }
        }

        /// <summary>
        /// First makes all rows visible again, then hides rows with no error marker in the matching
        /// column for the selected range; with both ranges, a row stays when either column has a
        /// tooltip.
        /// </summary>
        private void RadioButtonShowErrorOnly_CheckedChanged(object sender, EventArgs e)
        {
            RadioButtonShowAll_CheckedChanged(sender, e);

            foreach (DataGridViewRow row in m_DataGridViewResult.Rows)
            {
                if (m_RadionButtonShowActValues.Checked)
                {
                    if (string.IsNullOrEmpty(row.Cells["m_matchingUncodedCurrentValue"].ToolTipText))
                    {
                        row.Visible = false;
                    }
                }
                else if (m_RadionButtonShowInitValues.Checked)
                {
                    if (string.IsNullOrEmpty(row.Cells["m_matchingUncodedStartValue"].ToolTipText))
                    {
                        row.Visible = false;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(row.Cells["m_matchingUncodedCurrentValue"].ToolTipText) &&
                        string.IsNullOrEmpty(row.Cells["m_matchingUncodedStartValue"].ToolTipText))
                    {
                        row.Visible = false;
                    }
                }
            }
        }

        private void RadioButtonShowAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in m_DataGridViewResult.Rows)
            {
                row.Visible = true;
            }
        }

        /// <summary>
        /// Lets callers find out whether the errors-only filter is active, for example to call
        /// ShowOnlyFailures after filling the grid.
        /// </summary>
        public bool IsFailuresOnly()
        {
            return m_RadionButtonShowErrorsOnly.Checked;
        }

        /// <summary>
        /// Hides rows with no tooltip in either match column, regardless of the value range; rows
        /// hidden before stay hidden, since nothing is made visible here.
        /// </summary>
        public void ShowOnlyFailures()
        {
            foreach (DataGridViewRow row in m_DataGridViewResult.Rows)
            {
                if (string.IsNullOrEmpty(row.Cells["m_matchingUncodedCurrentValue"].ToolTipText) &&
                    string.IsNullOrEmpty(row.Cells["m_matchingUncodedStartValue"].ToolTipText))
                {
                    row.Visible = false;
                }
            }
        }

        public int GetComboIndex()
        {
            return m_CheckBoxInstanceName.SelectedIndex;
        }

        public ComboBox GetComboBox()
        {
            return m_CheckBoxInstanceName;
        }

        public bool IsForceChecked()
        {
            return m_RadionButtonForceBI.Checked;
        }

        public bool IsShowHexChecked()
        {
            return m_CheckBoxShowHex.Checked;
        }

        /// <summary>
        /// Syncs the tree with the combo choice, then always raises StartParsingClicked, also when
        /// the tree has no nodes or the index is -1.
        /// </summary>
        private void CheckBoxInstanceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_TreeViewCallHistory.Nodes.Count > 0 && m_Multiinstances.Count > 0 &&
                GetComboIndex() >= 0)
            {
                var pageName = m_CheckBoxInstanceName.GetItemText(m_CheckBoxInstanceName.SelectedItem);

                // Nodes whose text equals the item text are found in pre-order; ordering puts gray
                // nodes last, so a non-gray node is chosen when there is one.
                var selectNode = SearchTree(null, pageName).OrderBy(n => n.ForeColor == System.Drawing.Color.Gray ? 1 : 0).FirstOrDefault();

                if (selectNode != null && !selectNode.IsSelected)
                {
                    if (!selectNode.IsExpanded)
                    {
                        // A selection that came from a tree click is not expanded, so clicking a
                        // node does not open it.
                        if (!m_BNodeClicked)
                            selectNode.Expand();
                    }
                    m_TreeViewCallHistory.SelectedNode = selectNode;
                    m_TreeViewCallHistory.Update();
                }
            }

            StartParsingClicked(sender, e);
        }

        /// <summary>
        /// Recursive depth-first search of the whole tree (null starts at the roots); a parent
        /// comes before its descendants, and every exact text match is returned.
        /// </summary>
        private IEnumerable<TreeNode> SearchTree(TreeNode tNode, string sSearch)
        {
            TreeNodeCollection nodes = tNode == null ? m_TreeViewCallHistory.Nodes : tNode.Nodes;

            List<TreeNode> result = new List<TreeNode>(); // Create in advance for recursion

            foreach (TreeNode node in nodes)
            {
                if (node.Text.Equals(sSearch))
                {
                    result.Add(node);
                }

                result.AddRange(SearchTree(node, sSearch));
            }

            return result;
        }

        private void MenuShowPropflow_Click(object sender, EventArgs e)
        {
            ShowPropagationTrace(sender, e);
        }

        private void MenuShowBSignatures_Click(object sender, EventArgs e)
        {
            ShowBSignaturesClicked(sender, e);
        }

        private void MenueAddIDB_Click(object sender, EventArgs e)
        {
            AddIDB(sender, e);
        }

        private void MenuIDBStruktur_Click(object sender, EventArgs e)
        {
            LoadForceVariables(sender, e);
        }

        private void MenuShowExpectVal_Click(object sender, EventArgs e)
        {
            ShowExpectationValues(sender, e);
        }

        private void MenuShowBIValues_Click(object sender, EventArgs e)
        {
            ShowBIValues(sender, e);
        }

        private void MenuShowBSigCache_Click(object sender, EventArgs e)
        {
            ShowCacheBSignatures(sender, e);
        }

        private void MenuReloadValues_Click(object sender, EventArgs e)
        {
            ReloadActValues(sender, e);
        }

        /// <summary>
        /// Only tagged nodes drive the combo box; FindStringExact returns -1 when no item has the
        /// node text, and the selection handler then skips the tree part.
        /// </summary>
        private void TreeViewCallHistory_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                m_BNodeClicked = true;
                m_CheckBoxInstanceName.SelectedIndex = m_CheckBoxInstanceName.FindStringExact(e.Node.Text);
                m_BNodeClicked = false;
            }
        }

        /// <summary>
        /// Untagged nodes cannot be selected, so selection is limited to nodes that carry a block.
        /// </summary>
        private void TreeViewCallHistory_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Tag == null)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The tree uses OwnerDrawText: this adds a status icon to the right of tagged, non-gray
        /// nodes and then lets the system draw the text.
        /// </summary>
        private void TreeViewCallHistory_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            bool isMultiInstance = false;

            if (e.Bounds.Height < 1 || e.Bounds.Width < 1 || m_TreeViewCallHistory.ImageList == null)
            {
                // Empty bounds happen for nodes out of view; without an image list there is
                // nothing to draw the icon from.
                return; // Abort draw if the node is e.g. collapsed out of view
            }

            if (e.Node.Tag != null && e.Node.ForeColor != System.Drawing.Color.Gray)
            {
                string nodeName = ((IFBlock)e.Node.Tag).Name;

                // For nodes with image 3 or 4 the name comes from the path in the text, e.g.
                // "F_SCALE (P)": text after the last " (" gives "P)", then the last character is
                // dropped.
                if ((e.Node.ImageIndex == 3) || e.Node.ImageIndex == 4)
                {
                    isMultiInstance = true;
                    var pos = e.Node.Text.LastIndexOf(" (");
                    nodeName = e.Node.Text.Substring(pos + 2);
                    nodeName = nodeName.Substring(0, nodeName.Length - 1);
                }
                int imgIndex = m_MainPresenter.PropagationOverview(nodeName, isMultiInstance);
                // Only results 0 to 2 draw an icon, as image result + 5; 1 and 2 also set the node
                // tooltip.
                if (imgIndex >= 0 && imgIndex <= 2)
                {
                    e.Graphics.DrawImage(m_TreeViewCallHistory.ImageList.Images[imgIndex + 5], e.Bounds.Right, e.Bounds.Top);
                    if (imgIndex > 0)
                    {
                        e.Node.ToolTipText = imgIndex == 1 ? "Möglicher Unter/Überlauf im Baustein" : "Nicht spezifizierbare Fehlerursache";
                    }
                }
            }

            e.DrawDefault = true;
        }

        /// <summary>
        /// Switching the hex display runs the same request as the check button.
        /// </summary>
        private void CheckBoxShowHex_CheckedChanged(object sender, EventArgs e)
        {
            ButtonRunInconsitencyCheck_Click(sender, e);
        }

        /// <summary>
        /// Hands the instance list and the count of all tree nodes, with subtrees, to Persistency,
        /// which saves them.
        /// </summary>
        private void MenuSaveAnalyse_Click(object sender, EventArgs e)
        {
            var persistency = new Persistency(m_Multiinstances, this.m_TreeViewCallHistory.GetNodeCount(true));
            persistency.Save();
        }

        private void CheckBoxSimple_CheckStateChanged(object sender, EventArgs e)
        {
            // Limits the update to the shown range: current values give columns 1 to 8, start
            // values 9 to 16, both 1 to 16; column 0 is never changed here.
            int start = m_DataGridViewResult.Columns["m_correctCodedCurrentANBD"].Index;
            int end = start;
            if (!m_RadionButtonShowInitValues.Checked)
            {
                start = 0;
            }
            if (!m_RadionButtonShowActValues.Checked)
            {
                end = m_DataGridViewResult.Columns.Count - 1;
            }
            foreach (DataGridViewColumn column in m_DataGridViewResult.Columns)
            {
                if ((column.Index > start) && (column.Index <= end))
                {
                    column.Visible = VisibleColumns(column.Index);
                }
            }
        }

        /// <summary>
        /// Disposes the container that owns the image list and the tooltip, then the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (m_Components != null))
            {
                m_Components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all controls, the 17 grid columns in their fixed order, the menus and the layout;
        /// the named grid columns and icon indexes used elsewhere rely on this order.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InconsistencyFinderForm));
            this.m_DataGridViewResult = new DataGridView();
            this.m_Variable = new DataGridViewTextBoxColumn();
            this.m_CurrentValueUncoded = new DataGridViewTextBoxColumn();
            this.m_CurrentValueCoded = new DataGridViewTextBoxColumn();
            this.m_TrueUncodedCurrentInvA = new DataGridViewTextBoxColumn();
            this.m_TrueUncodedCurrent = new DataGridViewTextBoxColumn();
            this.m_MatchingUncodedCurrentValue = new DataGridViewImageColumn();
            this.m_TrueCodedCurrent = new DataGridViewTextBoxColumn();
            this.m_CorrectCodedCurrentValue = new DataGridViewTextBoxColumn();
            this.m_CorrectCodedCurrentANBD = new DataGridViewTextBoxColumn();
            this.m_StartValueUncoded = new DataGridViewTextBoxColumn();
            this.m_StartValueCoded = new DataGridViewTextBoxColumn();
            this.m_TrueUncodedStartInvA = new DataGridViewTextBoxColumn();
            this.m_TrueUncodedStart = new DataGridViewTextBoxColumn();
            this.m_MatchingUncodedStartValue = new DataGridViewImageColumn();
            this.m_TrueCodedStart = new DataGridViewTextBoxColumn();
            this.m_CorrectCodedStartValue = new DataGridViewTextBoxColumn();
            this.m_CorrectCodedStartANBD = new DataGridViewTextBoxColumn();
            this.m_TextBoxBIValue = new TextBox();
            this.m_Label1 = new Label();
            this.m_IdbPath = new Label();
            this.m_BSignaturePath = new Label();
            this.m_Label5 = new Label();
            this.m_Label6 = new Label();
            this.m_Panel2 = new Panel();
            this.m_CheckBoxSimple = new CheckBox();
            this.m_RadionButtonShowActInitValues = new RadioButton();
            this.m_RadionButtonShowInitValues = new RadioButton();
            this.m_RadionButtonShowActValues = new RadioButton();
            this.m_Panel3 = new Panel();
            this.m_CheckBoxShowHex = new CheckBox();
            this.m_RadionButtonShowAll = new RadioButton();
            this.m_RadionButtonShowErrorsOnly = new RadioButton();
            this.m_Label4 = new Label();
            this.m_Label9 = new Label();
            this.m_GroupBox1 = new GroupBox();
            this.m_CheckBoxInstanceName = new ComboBox();
            this.m_RadionButtonForceBI = new CheckBox();
            this.m_MenuStrip1 = new MenuStrip();
            this.m_MenuAdd = new ToolStripMenuItem();
            this.m_MenuIDBStruktur = new ToolStripMenuItem();
            this.m_MenueAddIDB = new ToolStripMenuItem();
            this.m_MenuIDB = new ToolStripMenuItem();
            this.m_MenuReloadValues = new ToolStripMenuItem();
            this.m_MenuShowBSignatures = new ToolStripMenuItem();
            this.m_MenuBSig = new ToolStripMenuItem();
            this.m_MenuShowBSigCache = new ToolStripMenuItem();
            this.m_MenuPropagationsfluss = new ToolStripMenuItem();
            this.m_MenuShowPropflow = new ToolStripMenuItem();
            this.m_MenuShowExpectVal = new ToolStripMenuItem();
            this.m_MenuShowBIValues = new ToolStripMenuItem();
            this.m_RestartToolStripMenuItem = new ToolStripMenuItem();
            this.m_OpenToolStripMenuItem = new ToolStripMenuItem();
            this.m_SaveToolStripMenuItem = new ToolStripMenuItem();
            this.m_BSignaturenToolStripMenuItem1 = new ToolStripMenuItem();
            this.m_BSignaturenHinzufügenToolStripMenuItem = new ToolStripMenuItem();
            this.m_BSignaturenLöschenToolStripMenuItem = new ToolStripMenuItem();
            this.m_DeleteToolStripMenuItem = new ToolStripMenuItem();
            this.m_DeleteCacheToolStripMenuItem = new ToolStripMenuItem();
            this.m_AddToolStripMenuItem1 = new ToolStripMenuItem();
            this.m_RemoveToolStripMenuItem = new ToolStripMenuItem();
            this.m_CalculateToolStripMenuItem = new ToolStripMenuItem();
            this.m_ExpectedValuesToolStripMenuItem = new ToolStripMenuItem();
            this.m_AddToolStripMenuItem = new ToolStripMenuItem();
            this.m_BIsToolStripMenuItem = new ToolStripMenuItem();
            this.m_AddToolStripMenuItem2 = new ToolStripMenuItem();
            this.m_Label2 = new Label();
            this.m_TextBoxDValue = new TextBox();
            this.m_TextBoxCycleValue = new TextBox();
            this.m_TextBoxLnDValue = new TextBox();
            this.m_TreeViewCallHistory = new TreeView();
            this.m_ImageListCallHistoryIcons = new ImageList(this.m_Components);
            this.m_SplitContainerMain = new SplitContainer();
            this.m_Panel1 = new Panel();
            this.m_PictureBoxSkipIDB = new PictureBox();
            this.m_TextBoxPLocalValue = new TextBox();
            this.m_TextBoxPELocalValue = new TextBox();
            this.m_Label3 = new Label();
            this.m_Label7 = new Label();
            this.m_ButtonRunInconsitencyCheck = new Button();
            this.m_PictureBox = new PictureBox();
            this.m_ToolTip = new ToolTip(this.m_Components);
            this.m_MenuStrip2 = new MenuStrip();
            this.m_MenuFile = new ToolStripMenuItem();
            this.m_MenuSaveAnalyse = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewResult)).BeginInit();
            this.m_Panel2.SuspendLayout();
            this.m_Panel3.SuspendLayout();
            this.m_GroupBox1.SuspendLayout();
            this.m_MenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_SplitContainerMain)).BeginInit();
            this.m_SplitContainerMain.Panel1.SuspendLayout();
            this.m_SplitContainerMain.Panel2.SuspendLayout();
            this.m_SplitContainerMain.SuspendLayout();
            this.m_Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBoxSkipIDB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.m_MenuStrip2.SuspendLayout();
            this.SuspendLayout();
            //
            // m_DataGridViewResult
            //
            this.m_DataGridViewResult.AllowUserToAddRows = false;
            this.m_DataGridViewResult.AllowUserToDeleteRows = false;
            this.m_DataGridViewResult.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.m_DataGridViewResult.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewResult.Columns.AddRange(new DataGridViewColumn[] {
            this.m_Variable,
            this.m_CurrentValueUncoded,
            this.m_CurrentValueCoded,
            this.m_TrueUncodedCurrentInvA,
            this.m_TrueUncodedCurrent,
            this.m_MatchingUncodedCurrentValue,
            this.m_TrueCodedCurrent,
            this.m_CorrectCodedCurrentValue,
            this.m_CorrectCodedCurrentANBD,
            this.m_StartValueUncoded,
            this.m_StartValueCoded,
            this.m_TrueUncodedStartInvA,
            this.m_TrueUncodedStart,
            this.m_MatchingUncodedStartValue,
            this.m_TrueCodedStart,
            this.m_CorrectCodedStartValue,
            this.m_CorrectCodedStartANBD});
            this.m_DataGridViewResult.Location = new Point(0, 0);
            this.m_DataGridViewResult.Name = "m_DataGridViewResult";
            this.m_DataGridViewResult.RowHeadersVisible = false;
            this.m_DataGridViewResult.Size = new Size(1076, 343);
            this.m_DataGridViewResult.TabIndex = 1;
            //
            // m_Variable
            //
            this.m_Variable.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_Variable.HeaderText = "m_Variable";
            this.m_Variable.Name = "m_Variable";
            this.m_Variable.Width = 70;
            //
            // m_CurrentValueUncoded
            //
            this.m_CurrentValueUncoded.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_CurrentValueUncoded.HeaderText = "uncoded";
            this.m_CurrentValueUncoded.Name = "m_CurrentValueUncoded";
            this.m_CurrentValueUncoded.Width = 74;
            //
            // m_CurrentValueCoded
            //
            this.m_CurrentValueCoded.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_CurrentValueCoded.HeaderText = "coded";
            this.m_CurrentValueCoded.Name = "m_CurrentValueCoded";
            this.m_CurrentValueCoded.Width = 62;
            //
            // m_TrueUncodedCurrentInvA
            //
            this.m_TrueUncodedCurrentInvA.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_TrueUncodedCurrentInvA.HeaderText = "* A^-1";
            this.m_TrueUncodedCurrentInvA.MinimumWidth = 61;
            this.m_TrueUncodedCurrentInvA.Name = "m_TrueUncodedCurrentInvA";
            this.m_TrueUncodedCurrentInvA.ToolTipText = "(Xc - D - B) * A^-1";
            this.m_TrueUncodedCurrentInvA.Width = 61;
            //
            // m_TrueUncodedCurrent
            //
            this.m_TrueUncodedCurrent.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_TrueUncodedCurrent.HeaderText = "/ A";
            this.m_TrueUncodedCurrent.MinimumWidth = 47;
            this.m_TrueUncodedCurrent.Name = "m_TrueUncodedCurrent";
            this.m_TrueUncodedCurrent.ToolTipText = "(Xc - D - B) / A";
            this.m_TrueUncodedCurrent.Width = 47;
            //
            // m_MatchingUncodedCurrentValue
            //
            this.m_MatchingUncodedCurrentValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_MatchingUncodedCurrentValue.HeaderText = "";
            this.m_MatchingUncodedCurrentValue.Name = "m_MatchingUncodedCurrentValue";
            this.m_MatchingUncodedCurrentValue.Resizable = DataGridViewTriState.True;
            this.m_MatchingUncodedCurrentValue.SortMode = DataGridViewColumnSortMode.Automatic;
            this.m_MatchingUncodedCurrentValue.ToolTipText = "SRD( (Xc - Xmin * A - B - D) * A^-1, n)";
            this.m_MatchingUncodedCurrentValue.Width = 19;
            //
            // m_TrueCodedCurrent
            //
            this.m_TrueCodedCurrent.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_TrueCodedCurrent.HeaderText = "eff. B-Signatur";
            this.m_TrueCodedCurrent.MinimumWidth = 99;
            this.m_TrueCodedCurrent.Name = "m_TrueCodedCurrent";
            this.m_TrueCodedCurrent.Resizable = DataGridViewTriState.True;
            this.m_TrueCodedCurrent.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.m_TrueCodedCurrent.ToolTipText = "Abs( (Xc - D) % A)";
            this.m_TrueCodedCurrent.Width = 99;
            //
            // m_CorrectCodedCurrentValue
            //
            this.m_CorrectCodedCurrentValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.m_CorrectCodedCurrentValue.DefaultCellStyle = dataGridViewCellStyle1;
            this.m_CorrectCodedCurrentValue.HeaderText = "B-Signatur";
            this.m_CorrectCodedCurrentValue.Name = "m_CorrectCodedCurrentValue";
            this.m_CorrectCodedCurrentValue.Width = 81;
            //
            // m_CorrectCodedCurrentANBD
            //
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.m_CorrectCodedCurrentANBD.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_CorrectCodedCurrentANBD.HeaderText = "ANBD aus uncoded";
            this.m_CorrectCodedCurrentANBD.MinimumWidth = 130;
            this.m_CorrectCodedCurrentANBD.Name = "m_CorrectCodedCurrentANBD";
            this.m_CorrectCodedCurrentANBD.Width = 130;
            //
            // m_StartValueUncoded
            //
            this.m_StartValueUncoded.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_StartValueUncoded.HeaderText = "uncoded";
            this.m_StartValueUncoded.Name = "m_StartValueUncoded";
            this.m_StartValueUncoded.Width = 74;
            //
            // m_StartValueCoded
            //
            this.m_StartValueCoded.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_StartValueCoded.HeaderText = "coded";
            this.m_StartValueCoded.Name = "m_StartValueCoded";
            this.m_StartValueCoded.Width = 62;
            //
            // m_TrueUncodedStartInvA
            //
            this.m_TrueUncodedStartInvA.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_TrueUncodedStartInvA.HeaderText = "* A^-1";
            this.m_TrueUncodedStartInvA.MinimumWidth = 61;
            this.m_TrueUncodedStartInvA.Name = "m_TrueUncodedStartInvA";
            this.m_TrueUncodedStartInvA.ToolTipText = "(Xc - D - B) * A^-1";
            this.m_TrueUncodedStartInvA.Width = 61;
            //
            // m_TrueUncodedStart
            //
            this.m_TrueUncodedStart.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_TrueUncodedStart.HeaderText = "/ A";
            this.m_TrueUncodedStart.MinimumWidth = 47;
            this.m_TrueUncodedStart.Name = "m_TrueUncodedStart";
            this.m_TrueUncodedStart.ToolTipText = "(Xc - D - B) / A";
            this.m_TrueUncodedStart.Width = 47;
            //
            // m_MatchingUncodedStartValue
            //
            this.m_MatchingUncodedStartValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_MatchingUncodedStartValue.HeaderText = "";
            this.m_MatchingUncodedStartValue.Name = "m_MatchingUncodedStartValue";
            this.m_MatchingUncodedStartValue.Resizable = DataGridViewTriState.True;
            this.m_MatchingUncodedStartValue.SortMode = DataGridViewColumnSortMode.Automatic;
            this.m_MatchingUncodedStartValue.ToolTipText = "SRD( (Xc - Xmin * A - B - D) * A^-1, n)";
            this.m_MatchingUncodedStartValue.Width = 19;
            //
            // m_TrueCodedStart
            //
            this.m_TrueCodedStart.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.m_TrueCodedStart.HeaderText = "eff. B-Signatur";
            this.m_TrueCodedStart.MinimumWidth = 99;
            this.m_TrueCodedStart.Name = "m_TrueCodedStart";
            this.m_TrueCodedStart.Resizable = DataGridViewTriState.True;
            this.m_TrueCodedStart.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.m_TrueCodedStart.ToolTipText = "Abs( (Xc - D) % A)";
            this.m_TrueCodedStart.Width = 99;
            //
            // m_CorrectCodedStartValue
            //
            this.m_CorrectCodedStartValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.m_CorrectCodedStartValue.DefaultCellStyle = dataGridViewCellStyle3;
            this.m_CorrectCodedStartValue.HeaderText = "B-Signatur";
            this.m_CorrectCodedStartValue.Name = "m_CorrectCodedStartValue";
            this.m_CorrectCodedStartValue.Width = 81;
            //
            // m_CorrectCodedStartANBD
            //
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            this.m_CorrectCodedStartANBD.DefaultCellStyle = dataGridViewCellStyle4;
            this.m_CorrectCodedStartANBD.HeaderText = "ANBD aus uncoded";
            this.m_CorrectCodedStartANBD.MinimumWidth = 130;
            this.m_CorrectCodedStartANBD.Name = "m_CorrectCodedStartANBD";
            this.m_CorrectCodedStartANBD.Width = 130;
            //
            // m_TextBoxBIValue
            //
            this.m_TextBoxBIValue.Location = new Point(72, 6);
            this.m_TextBoxBIValue.Name = "m_TextBoxBIValue";
            this.m_TextBoxBIValue.Size = new Size(75, 20);
            this.m_TextBoxBIValue.TabIndex = 2;
            this.m_TextBoxBIValue.TextAlign = HorizontalAlignment.Right;
            this.m_TextBoxBIValue.DoubleClick += new EventHandler(this.MenuShowBIValues_Click);
            //
            // m_Label1
            //
            this.m_Label1.AutoSize = true;
            this.m_Label1.Location = new Point(49, 8);
            this.m_Label1.Name = "m_Label1";
            this.m_Label1.Size = new Size(17, 13);
            this.m_Label1.TabIndex = 3;
            this.m_Label1.Text = "BI";
            this.m_Label1.DoubleClick += new EventHandler(this.MenuShowBIValues_Click);
            //
            // m_IdbPath
            //
            this.m_IdbPath.AutoSize = true;
            this.m_IdbPath.Location = new Point(704, 27);
            this.m_IdbPath.Name = "m_IdbPath";
            this.m_IdbPath.Size = new Size(0, 13);
            this.m_IdbPath.TabIndex = 8;
            //
            // m_BSignaturePath
            //
            this.m_BSignaturePath.AutoSize = true;
            this.m_BSignaturePath.Location = new Point(707, 44);
            this.m_BSignaturePath.Name = "m_BSignaturePath";
            this.m_BSignaturePath.Size = new Size(0, 13);
            this.m_BSignaturePath.TabIndex = 9;
            //
            // m_Label5
            //
            this.m_Label5.AutoSize = true;
            this.m_Label5.Location = new Point(210, 36);
            this.m_Label5.Name = "m_Label5";
            this.m_Label5.Size = new Size(27, 13);
            this.m_Label5.TabIndex = 16;
            this.m_Label5.Text = "dnD";
            //
            // m_Label6
            //
            this.m_Label6.AutoSize = true;
            this.m_Label6.Location = new Point(27, 36);
            this.m_Label6.Name = "m_Label6";
            this.m_Label6.Size = new Size(39, 13);
            this.m_Label6.TabIndex = 17;
            this.m_Label6.Text = "Zyklen";
            //
            // m_Panel2
            //
            this.m_Panel2.Controls.Add(this.m_CheckBoxSimple);
            this.m_Panel2.Controls.Add(this.m_RadionButtonShowActInitValues);
            this.m_Panel2.Controls.Add(this.m_RadionButtonShowInitValues);
            this.m_Panel2.Controls.Add(this.m_RadionButtonShowActValues);
            this.m_Panel2.Location = new Point(88, 18);
            this.m_Panel2.Name = "m_Panel2";
            this.m_Panel2.Size = new Size(329, 23);
            this.m_Panel2.TabIndex = 23;
            //
            // m_CheckBoxSimple
            //
            this.m_CheckBoxSimple.AutoSize = true;
            this.m_CheckBoxSimple.Location = new Point(268, 4);
            this.m_CheckBoxSimple.Name = "m_CheckBoxSimple";
            this.m_CheckBoxSimple.Size = new Size(57, 17);
            this.m_CheckBoxSimple.TabIndex = 51;
            this.m_CheckBoxSimple.Text = "Simple";
            this.m_CheckBoxSimple.UseVisualStyleBackColor = true;
            this.m_CheckBoxSimple.CheckStateChanged += new EventHandler(this.CheckBoxSimple_CheckStateChanged);
            //
            // m_RadionButtonShowActInitValues
            //
            this.m_RadionButtonShowActInitValues.AutoSize = true;
            this.m_RadionButtonShowActInitValues.Checked = true;
            this.m_RadionButtonShowActInitValues.Location = new Point(189, 3);
            this.m_RadionButtonShowActInitValues.Name = "m_RadionButtonShowActInitValues";
            this.m_RadionButtonShowActInitValues.Size = new Size(73, 17);
            this.m_RadionButtonShowActInitValues.TabIndex = 2;
            this.m_RadionButtonShowActInitValues.TabStop = true;
            this.m_RadionButtonShowActInitValues.Text = "alle Werte";
            this.m_RadionButtonShowActInitValues.UseVisualStyleBackColor = true;
            this.m_RadionButtonShowActInitValues.CheckedChanged += new EventHandler(this.RadioButtonShowActInitValues_CheckedChanged);
            //
            // m_RadionButtonShowInitValues
            //
            this.m_RadionButtonShowInitValues.AutoSize = true;
            this.m_RadionButtonShowInitValues.Location = new Point(101, 3);
            this.m_RadionButtonShowInitValues.Name = "m_RadionButtonShowInitValues";
            this.m_RadionButtonShowInitValues.Size = new Size(73, 17);
            this.m_RadionButtonShowInitValues.TabIndex = 1;
            this.m_RadionButtonShowInitValues.Text = "Startwerte";
            this.m_RadionButtonShowInitValues.UseVisualStyleBackColor = true;
            this.m_RadionButtonShowInitValues.CheckedChanged += new EventHandler(this.RadioButtonShowInitValues_CheckedChanged);
            //
            // m_RadionButtonShowActValues
            //
            this.m_RadionButtonShowActValues.AutoSize = true;
            this.m_RadionButtonShowActValues.Location = new Point(3, 3);
            this.m_RadionButtonShowActValues.Name = "m_RadionButtonShowActValues";
            this.m_RadionButtonShowActValues.Size = new Size(94, 17);
            this.m_RadionButtonShowActValues.TabIndex = 0;
            this.m_RadionButtonShowActValues.Text = "aktuelle Werte";
            this.m_RadionButtonShowActValues.UseVisualStyleBackColor = true;
            this.m_RadionButtonShowActValues.CheckedChanged += new EventHandler(this.RadioButtonShowActValues_CheckedChanged);
            //
            // m_Panel3
            //
            this.m_Panel3.Controls.Add(this.m_CheckBoxShowHex);
            this.m_Panel3.Controls.Add(this.m_RadionButtonShowAll);
            this.m_Panel3.Controls.Add(this.m_RadionButtonShowErrorsOnly);
            this.m_Panel3.Location = new Point(88, 51);
            this.m_Panel3.Name = "m_Panel3";
            this.m_Panel3.Size = new Size(329, 23);
            this.m_Panel3.TabIndex = 24;
            //
            // m_CheckBoxShowHex
            //
            this.m_CheckBoxShowHex.AutoSize = true;
            this.m_CheckBoxShowHex.Checked = true;
            this.m_CheckBoxShowHex.CheckState = CheckState.Checked;
            this.m_CheckBoxShowHex.Location = new Point(268, 3);
            this.m_CheckBoxShowHex.Name = "m_CheckBoxShowHex";
            this.m_CheckBoxShowHex.Size = new Size(45, 17);
            this.m_CheckBoxShowHex.TabIndex = 50;
            this.m_CheckBoxShowHex.Text = "Hex";
            this.m_CheckBoxShowHex.UseVisualStyleBackColor = true;
            this.m_CheckBoxShowHex.CheckedChanged += new EventHandler(this.CheckBoxShowHex_CheckedChanged);
            //
            // m_RadionButtonShowAll
            //
            this.m_RadionButtonShowAll.AutoSize = true;
            this.m_RadionButtonShowAll.Checked = true;
            this.m_RadionButtonShowAll.Location = new Point(101, 3);
            this.m_RadionButtonShowAll.Name = "m_RadionButtonShowAll";
            this.m_RadionButtonShowAll.Size = new Size(73, 17);
            this.m_RadionButtonShowAll.TabIndex = 1;
            this.m_RadionButtonShowAll.TabStop = true;
            this.m_RadionButtonShowAll.Text = "alle Werte";
            this.m_RadionButtonShowAll.UseVisualStyleBackColor = true;
            this.m_RadionButtonShowAll.CheckedChanged += new EventHandler(this.RadioButtonShowAll_CheckedChanged);
            //
            // m_RadionButtonShowErrorsOnly
            //
            this.m_RadionButtonShowErrorsOnly.AutoSize = true;
            this.m_RadionButtonShowErrorsOnly.Location = new Point(3, 2);
            this.m_RadionButtonShowErrorsOnly.Name = "m_RadionButtonShowErrorsOnly";
            this.m_RadionButtonShowErrorsOnly.Size = new Size(72, 17);
            this.m_RadionButtonShowErrorsOnly.TabIndex = 0;
            this.m_RadionButtonShowErrorsOnly.Text = "nur Fehler";
            this.m_RadionButtonShowErrorsOnly.UseVisualStyleBackColor = true;
            this.m_RadionButtonShowErrorsOnly.CheckedChanged += new EventHandler(this.RadioButtonShowErrorOnly_CheckedChanged);
            //
            // m_Label4
            //
            this.m_Label4.AutoSize = true;
            this.m_Label4.Location = new Point(6, 25);
            this.m_Label4.Name = "m_Label4";
            this.m_Label4.Size = new Size(80, 13);
            this.m_Label4.TabIndex = 25;
            this.m_Label4.Text = "Anzeigebereich";
            //
            // m_Label9
            //
            this.m_Label9.AutoSize = true;
            this.m_Label9.Location = new Point(6, 55);
            this.m_Label9.Name = "m_Label9";
            this.m_Label9.Size = new Size(55, 13);
            this.m_Label9.TabIndex = 26;
            this.m_Label9.Text = "Wertefilter";
            //
            // m_GroupBox1
            //
            this.m_GroupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_GroupBox1.Controls.Add(this.m_Label4);
            this.m_GroupBox1.Controls.Add(this.m_Label9);
            this.m_GroupBox1.Controls.Add(this.m_Panel2);
            this.m_GroupBox1.Controls.Add(this.m_Panel3);
            this.m_GroupBox1.Location = new Point(338, 29);
            this.m_GroupBox1.Name = "m_GroupBox1";
            this.m_GroupBox1.Size = new Size(423, 84);
            this.m_GroupBox1.TabIndex = 28;
            this.m_GroupBox1.TabStop = false;
            this.m_GroupBox1.Text = "Anzeige Konfiguration";
            //
            // m_CheckBoxInstanceName
            //
            this.m_CheckBoxInstanceName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.m_CheckBoxInstanceName.FormattingEnabled = true;
            this.m_CheckBoxInstanceName.Location = new Point(12, 49);
            this.m_CheckBoxInstanceName.Name = "m_CheckBoxInstanceName";
            this.m_CheckBoxInstanceName.Size = new Size(295, 21);
            this.m_CheckBoxInstanceName.TabIndex = 32;
            this.m_CheckBoxInstanceName.SelectedIndexChanged += new EventHandler(this.CheckBoxInstanceName_SelectedIndexChanged);
            //
            // m_RadionButtonForceBI
            //
            this.m_RadionButtonForceBI.AutoSize = true;
            this.m_RadionButtonForceBI.Location = new Point(191, 7);
            this.m_RadionButtonForceBI.Name = "m_RadionButtonForceBI";
            this.m_RadionButtonForceBI.Size = new Size(127, 17);
            this.m_RadionButtonForceBI.TabIndex = 33;
            this.m_RadionButtonForceBI.Text = "überschreiben von BI";
            this.m_RadionButtonForceBI.UseVisualStyleBackColor = true;
            //
            // m_MenuStrip1
            //
            this.m_MenuStrip1.Dock = DockStyle.None;
            this.m_MenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.m_MenuAdd,
            this.m_MenuIDB,
            this.m_MenuBSig,
            this.m_MenuPropagationsfluss});
            this.m_MenuStrip1.Location = new Point(0, 0);
            this.m_MenuStrip1.Name = "m_MenuStrip1";
            this.m_MenuStrip1.Size = new Size(287, 24);
            this.m_MenuStrip1.TabIndex = 44;
            this.m_MenuStrip1.Text = "m_MenuStrip1";
            //
            // m_MenuAdd
            //
            this.m_MenuAdd.DropDownItems.AddRange(new ToolStripItem[] {
            this.m_MenuIDBStruktur,
            this.m_MenueAddIDB});
            this.m_MenuAdd.Name = "m_MenuAdd";
            this.m_MenuAdd.Size = new Size(41, 20);
            this.m_MenuAdd.Text = "Add";
            //
            // m_MenuIDBStruktur
            //
            this.m_MenuIDBStruktur.Name = "m_MenuIDBStruktur";
            this.m_MenuIDBStruktur.Size = new Size(139, 22);
            this.m_MenuIDBStruktur.Text = "IDB-Struktur";
            this.m_MenuIDBStruktur.Click += new EventHandler(this.MenuIDBStruktur_Click);
            //
            // m_MenueAddIDB
            //
            this.m_MenueAddIDB.Name = "m_MenueAddIDB";
            this.m_MenueAddIDB.Size = new Size(139, 22);
            this.m_MenueAddIDB.Text = "IDB";
            this.m_MenueAddIDB.Click += new EventHandler(this.MenueAddIDB_Click);
            //
            // m_MenuIDB
            //
            this.m_MenuIDB.DropDownItems.AddRange(new ToolStripItem[] {
            this.m_MenuReloadValues,
            this.m_MenuShowBSignatures});
            this.m_MenuIDB.Name = "m_MenuIDB";
            this.m_MenuIDB.Size = new Size(37, 20);
            this.m_MenuIDB.Text = "IDB";
            //
            // m_MenuReloadValues
            //
            this.m_MenuReloadValues.Name = "m_MenuReloadValues";
            this.m_MenuReloadValues.Size = new Size(193, 22);
            this.m_MenuReloadValues.Text = "Werte nachladen";
            this.m_MenuReloadValues.Click += new EventHandler(this.MenuReloadValues_Click);
            //
            // m_MenuShowBSignatures
            //
            this.m_MenuShowBSignatures.Name = "m_MenuShowBSignatures";
            this.m_MenuShowBSignatures.Size = new Size(193, 22);
            this.m_MenuShowBSignatures.Text = "B-Signaturen anzeigen";
            this.m_MenuShowBSignatures.Click += new EventHandler(this.MenuShowBSignatures_Click);
            //
            // m_MenuBSig
            //
            this.m_MenuBSig.DropDownItems.AddRange(new ToolStripItem[] {
            this.m_MenuShowBSigCache});
            this.m_MenuBSig.Name = "m_MenuBSig";
            this.m_MenuBSig.Size = new Size(88, 20);
            this.m_MenuBSig.Text = "B-Signaturen";
            //
            // m_MenuShowBSigCache
            //
            this.m_MenuShowBSigCache.Name = "m_MenuShowBSigCache";
            this.m_MenuShowBSigCache.Size = new Size(123, 22);
            this.m_MenuShowBSigCache.Text = "Anzeigen";
            this.m_MenuShowBSigCache.Click += new EventHandler(this.MenuShowBSigCache_Click);
            //
            // m_MenuPropagationsfluss
            //
            this.m_MenuPropagationsfluss.DropDownItems.AddRange(new ToolStripItem[] {
            this.m_MenuShowPropflow,
            this.m_MenuShowExpectVal,
            this.m_MenuShowBIValues});
            this.m_MenuPropagationsfluss.Name = "m_MenuPropagationsfluss";
            this.m_MenuPropagationsfluss.Size = new Size(113, 20);
            this.m_MenuPropagationsfluss.Text = "Propagationsfluss";
            //
            // m_MenuShowPropflow
            //
            this.m_MenuShowPropflow.Name = "m_MenuShowPropflow";
            this.m_MenuShowPropflow.Size = new Size(212, 22);
            this.m_MenuShowPropflow.Text = "Anzeigen";
            this.m_MenuShowPropflow.Click += new EventHandler(this.MenuShowPropflow_Click);
            //
            // m_MenuShowExpectVal
            //
            this.m_MenuShowExpectVal.Name = "m_MenuShowExpectVal";
            this.m_MenuShowExpectVal.Size = new Size(212, 22);
            this.m_MenuShowExpectVal.Text = "Erwartungswerte anzeigen";
            this.m_MenuShowExpectVal.Click += new EventHandler(this.MenuShowExpectVal_Click);
            //
            // m_MenuShowBIValues
            //
            this.m_MenuShowBIValues.Name = "m_MenuShowBIValues";
            this.m_MenuShowBIValues.Size = new Size(212, 22);
            this.m_MenuShowBIValues.Text = "BIs anzeigen";
            this.m_MenuShowBIValues.Click += new EventHandler(this.MenuShowBIValues_Click);
            //
            // m_RestartToolStripMenuItem
            //
            this.m_RestartToolStripMenuItem.Name = "m_RestartToolStripMenuItem";
            this.m_RestartToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_OpenToolStripMenuItem
            //
            this.m_OpenToolStripMenuItem.Name = "m_OpenToolStripMenuItem";
            this.m_OpenToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_SaveToolStripMenuItem
            //
            this.m_SaveToolStripMenuItem.Name = "m_SaveToolStripMenuItem";
            this.m_SaveToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_BSignaturenToolStripMenuItem1
            //
            this.m_BSignaturenToolStripMenuItem1.Name = "m_BSignaturenToolStripMenuItem1";
            this.m_BSignaturenToolStripMenuItem1.Size = new Size(32, 19);
            //
            // m_BSignaturenHinzufügenToolStripMenuItem
            //
            this.m_BSignaturenHinzufügenToolStripMenuItem.Name = "m_BSignaturenHinzufügenToolStripMenuItem";
            this.m_BSignaturenHinzufügenToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_BSignaturenLöschenToolStripMenuItem
            //
            this.m_BSignaturenLöschenToolStripMenuItem.Name = "m_BSignaturenLöschenToolStripMenuItem";
            this.m_BSignaturenLöschenToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_DeleteToolStripMenuItem
            //
            this.m_DeleteToolStripMenuItem.Name = "m_DeleteToolStripMenuItem";
            this.m_DeleteToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_DeleteCacheToolStripMenuItem
            //
            this.m_DeleteCacheToolStripMenuItem.Name = "m_DeleteCacheToolStripMenuItem";
            this.m_DeleteCacheToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_AddToolStripMenuItem1
            //
            this.m_AddToolStripMenuItem1.Name = "m_AddToolStripMenuItem1";
            this.m_AddToolStripMenuItem1.Size = new Size(32, 19);
            //
            // m_RemoveToolStripMenuItem
            //
            this.m_RemoveToolStripMenuItem.Name = "m_RemoveToolStripMenuItem";
            this.m_RemoveToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_CalculateToolStripMenuItem
            //
            this.m_CalculateToolStripMenuItem.Name = "m_CalculateToolStripMenuItem";
            this.m_CalculateToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_ExpectedValuesToolStripMenuItem
            //
            this.m_ExpectedValuesToolStripMenuItem.Name = "m_ExpectedValuesToolStripMenuItem";
            this.m_ExpectedValuesToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_AddToolStripMenuItem
            //
            this.m_AddToolStripMenuItem.Name = "m_AddToolStripMenuItem";
            this.m_AddToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_BIsToolStripMenuItem
            //
            this.m_BIsToolStripMenuItem.Name = "m_BIsToolStripMenuItem";
            this.m_BIsToolStripMenuItem.Size = new Size(32, 19);
            //
            // m_AddToolStripMenuItem2
            //
            this.m_AddToolStripMenuItem2.Name = "m_AddToolStripMenuItem2";
            this.m_AddToolStripMenuItem2.Size = new Size(32, 19);
            //
            // m_Label2
            //
            this.m_Label2.AutoSize = true;
            this.m_Label2.Location = new Point(43, 63);
            this.m_Label2.Name = "m_Label2";
            this.m_Label2.Size = new Size(23, 13);
            this.m_Label2.TabIndex = 45;
            this.m_Label2.Text = "lnD";
            //
            // m_TextBoxDValue
            //
            this.m_TextBoxDValue.BackColor = SystemColors.Info;
            this.m_TextBoxDValue.Location = new Point(243, 31);
            this.m_TextBoxDValue.Name = "m_TextBoxDValue";
            this.m_TextBoxDValue.ReadOnly = true;
            this.m_TextBoxDValue.Size = new Size(75, 20);
            this.m_TextBoxDValue.TabIndex = 47;
            this.m_TextBoxDValue.TextAlign = HorizontalAlignment.Right;
            //
            // m_TextBoxCycleValue
            //
            this.m_TextBoxCycleValue.BackColor = SystemColors.Info;
            this.m_TextBoxCycleValue.Location = new Point(72, 33);
            this.m_TextBoxCycleValue.Name = "m_TextBoxCycleValue";
            this.m_TextBoxCycleValue.ReadOnly = true;
            this.m_TextBoxCycleValue.Size = new Size(75, 20);
            this.m_TextBoxCycleValue.TabIndex = 48;
            this.m_TextBoxCycleValue.TextAlign = HorizontalAlignment.Right;
            //
            // m_TextBoxLnDValue
            //
            this.m_TextBoxLnDValue.BackColor = SystemColors.Info;
            this.m_TextBoxLnDValue.Location = new Point(72, 60);
            this.m_TextBoxLnDValue.Name = "m_TextBoxLnDValue";
            this.m_TextBoxLnDValue.ReadOnly = true;
            this.m_TextBoxLnDValue.Size = new Size(246, 20);
            this.m_TextBoxLnDValue.TabIndex = 49;
            this.m_TextBoxLnDValue.TextAlign = HorizontalAlignment.Right;
            //
            // m_TreeViewCallHistory
            //
            this.m_TreeViewCallHistory.Dock = DockStyle.Fill;
            this.m_TreeViewCallHistory.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.m_TreeViewCallHistory.HideSelection = false;
            this.m_TreeViewCallHistory.ImageIndex = 0;
            this.m_TreeViewCallHistory.ImageList = this.m_ImageListCallHistoryIcons;
            this.m_TreeViewCallHistory.Location = new Point(0, 0);
            this.m_TreeViewCallHistory.Name = "m_TreeViewCallHistory";
            this.m_TreeViewCallHistory.SelectedImageIndex = 0;
            this.m_TreeViewCallHistory.Size = new Size(279, 100);
            this.m_TreeViewCallHistory.TabIndex = 51;
            this.m_TreeViewCallHistory.DrawNode += new DrawTreeNodeEventHandler(this.TreeViewCallHistory_DrawNode);
            this.m_TreeViewCallHistory.BeforeSelect += new TreeViewCancelEventHandler(this.TreeViewCallHistory_BeforeSelect);
            this.m_TreeViewCallHistory.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.TreeViewCallHistory_NodeMouseClick);
            //
            // m_ImageListCallHistoryIcons
            //
            this.m_ImageListCallHistoryIcons.ImageStream = ((ImageListStreamer)(resources.GetObject("m_ImageListCallHistoryIcons.ImageStream")));
            this.m_ImageListCallHistoryIcons.TransparentColor = Color.Transparent;
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(0, "0.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(1, "1.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(2, "2.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(3, "FC.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(4, "4.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(5, "277.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(6, "264.png");
            this.m_ImageListCallHistoryIcons.Images.SetKeyName(7, "262.png");
            //
            // m_SplitContainerMain
            //
            this.m_SplitContainerMain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.m_SplitContainerMain.Location = new Point(12, 147);
            this.m_SplitContainerMain.Name = "m_SplitContainerMain";
            //
            // m_SplitContainerMain.Panel1
            //
            this.m_SplitContainerMain.Panel1.Controls.Add(this.m_TreeViewCallHistory);
            this.m_SplitContainerMain.Panel1Collapsed = true;
            this.m_SplitContainerMain.Panel1MinSize = 279;
            //
            // m_SplitContainerMain.Panel2
            //
            this.m_SplitContainerMain.Panel2.Controls.Add(this.m_DataGridViewResult);
            this.m_SplitContainerMain.Size = new Size(1076, 343);
            this.m_SplitContainerMain.SplitterDistance = 279;
            this.m_SplitContainerMain.SplitterWidth = 1;
            this.m_SplitContainerMain.TabIndex = 52;
            //
            // m_Panel1
            //
            this.m_Panel1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_Panel1.Controls.Add(this.m_PictureBoxSkipIDB);
            this.m_Panel1.Controls.Add(this.m_TextBoxPLocalValue);
            this.m_Panel1.Controls.Add(this.m_TextBoxPELocalValue);
            this.m_Panel1.Controls.Add(this.m_Label3);
            this.m_Panel1.Controls.Add(this.m_Label7);
            this.m_Panel1.Controls.Add(this.m_TextBoxCycleValue);
            this.m_Panel1.Controls.Add(this.m_TextBoxLnDValue);
            this.m_Panel1.Controls.Add(this.m_TextBoxBIValue);
            this.m_Panel1.Controls.Add(this.m_Label1);
            this.m_Panel1.Controls.Add(this.m_TextBoxDValue);
            this.m_Panel1.Controls.Add(this.m_Label5);
            this.m_Panel1.Controls.Add(this.m_Label2);
            this.m_Panel1.Controls.Add(this.m_Label6);
            this.m_Panel1.Controls.Add(this.m_RadionButtonForceBI);
            this.m_Panel1.Location = new Point(767, 29);
            this.m_Panel1.Name = "m_Panel1";
            this.m_Panel1.Size = new Size(321, 112);
            this.m_Panel1.TabIndex = 2;
            //
            // m_PictureBoxSkipIDB
            //
            this.m_PictureBoxSkipIDB.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_PictureBoxSkipIDB.Location = new Point(153, 35);
            this.m_PictureBoxSkipIDB.Name = "m_PictureBoxSkipIDB";
            this.m_PictureBoxSkipIDB.Size = new Size(16, 16);
            this.m_PictureBoxSkipIDB.TabIndex = 56;
            this.m_PictureBoxSkipIDB.TabStop = false;
            //
            // m_TextBoxPLocalValue
            //
            this.m_TextBoxPLocalValue.BackColor = SystemColors.Info;
            this.m_TextBoxPLocalValue.Location = new Point(72, 86);
            this.m_TextBoxPLocalValue.Name = "m_TextBoxPLocalValue";
            this.m_TextBoxPLocalValue.ReadOnly = true;
            this.m_TextBoxPLocalValue.Size = new Size(75, 20);
            this.m_TextBoxPLocalValue.TabIndex = 53;
            this.m_TextBoxPLocalValue.TextAlign = HorizontalAlignment.Right;
            //
            // m_TextBoxPELocalValue
            //
            this.m_TextBoxPELocalValue.BackColor = SystemColors.Info;
            this.m_TextBoxPELocalValue.Location = new Point(243, 86);
            this.m_TextBoxPELocalValue.Name = "m_TextBoxPELocalValue";
            this.m_TextBoxPELocalValue.ReadOnly = true;
            this.m_TextBoxPELocalValue.Size = new Size(75, 20);
            this.m_TextBoxPELocalValue.TabIndex = 52;
            this.m_TextBoxPELocalValue.TextAlign = HorizontalAlignment.Right;
            this.m_TextBoxPELocalValue.DoubleClick += new EventHandler(this.MenuShowExpectVal_Click);
            //
            // m_Label3
            //
            this.m_Label3.AutoSize = true;
            this.m_Label3.Location = new Point(158, 89);
            this.m_Label3.Name = "m_Label3";
            this.m_Label3.Size = new Size(79, 13);
            this.m_Label3.TabIndex = 50;
            this.m_Label3.Text = "_dnPE_LOCAL";
            this.m_Label3.DoubleClick += new EventHandler(this.MenuShowExpectVal_Click);
            //
            // m_Label7
            //
            this.m_Label7.AutoSize = true;
            this.m_Label7.Location = new Point(0, 89);
            this.m_Label7.Name = "m_Label7";
            this.m_Label7.Size = new Size(66, 13);
            this.m_Label7.TabIndex = 51;
            this.m_Label7.Text = "dnP_LOCAL";
            //
            // m_ButtonRunInconsitencyCheck
            //
            this.m_ButtonRunInconsitencyCheck.Location = new Point(12, 80);
            this.m_ButtonRunInconsitencyCheck.Name = "m_ButtonRunInconsitencyCheck";
            this.m_ButtonRunInconsitencyCheck.Size = new Size(142, 23);
            this.m_ButtonRunInconsitencyCheck.TabIndex = 53;
            this.m_ButtonRunInconsitencyCheck.Text = "Konsistenzcheck";
            this.m_ButtonRunInconsitencyCheck.UseVisualStyleBackColor = true;
            this.m_ButtonRunInconsitencyCheck.Click += new EventHandler(this.ButtonRunInconsitencyCheck_Click);
            //
            // m_PictureBox
            //
            this.m_PictureBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.m_PictureBox.Location = new Point(313, 51);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new Size(16, 16);
            this.m_PictureBox.TabIndex = 54;
            this.m_PictureBox.TabStop = false;
            //
            // m_MenuStrip2
            //
            this.m_MenuStrip2.Dock = DockStyle.None;
            this.m_MenuStrip2.Items.AddRange(new ToolStripItem[] {
            this.m_MenuFile});
            this.m_MenuStrip2.Location = new Point(0, 0);
            this.m_MenuStrip2.Name = "m_MenuStrip2";
            this.m_MenuStrip2.Size = new Size(45, 24);
            this.m_MenuStrip2.TabIndex = 55;
            this.m_MenuStrip2.Text = "m_MenuStrip2";
            //
            // m_MenuFile
            //
            this.m_MenuFile.DropDownItems.AddRange(new ToolStripItem[] {
            this.m_MenuSaveAnalyse});
            this.m_MenuFile.Name = "m_MenuFile";
            this.m_MenuFile.Size = new Size(37, 20);
            this.m_MenuFile.Text = "File";
            //
            // m_MenuSaveAnalyse
            //
            this.m_MenuSaveAnalyse.Name = "m_MenuSaveAnalyse";
            this.m_MenuSaveAnalyse.Size = new Size(211, 22);
            this.m_MenuSaveAnalyse.Text = "Analysedaten speichern ...";
            this.m_MenuSaveAnalyse.Click += new EventHandler(this.MenuSaveAnalyse_Click);
            //
            // InconsistencyFinderForm
            //
            DpiAwarenessHelper.ApplyAutoScaleDimension(this, new SizeF(6F, 13F));
            DpiAwarenessHelper.ApplyAutoScaleMode(this, AutoScaleMode.Font);
            this.ClientSize = new Size(1100, 502);
            this.Controls.Add(this.m_PictureBox);
            this.Controls.Add(this.m_ButtonRunInconsitencyCheck);
            this.Controls.Add(this.m_Panel1);
            this.Controls.Add(this.m_SplitContainerMain);
            this.Controls.Add(this.m_CheckBoxInstanceName);
            this.Controls.Add(this.m_GroupBox1);
            this.Controls.Add(this.m_BSignaturePath);
            this.Controls.Add(this.m_IdbPath);
            this.Controls.Add(this.m_MenuStrip1);
            this.Controls.Add(this.m_MenuStrip2);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "InconsistencyFinderForm";
            this.Text = "Inconsistency Checker";
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewResult)).EndInit();
            this.m_Panel2.ResumeLayout(false);
            this.m_Panel2.PerformLayout();
            this.m_Panel3.ResumeLayout(false);
            this.m_Panel3.PerformLayout();
            this.m_GroupBox1.ResumeLayout(false);
            this.m_GroupBox1.PerformLayout();
            this.m_MenuStrip1.ResumeLayout(false);
            this.m_MenuStrip1.PerformLayout();
            this.m_SplitContainerMain.Panel1.ResumeLayout(false);
            this.m_SplitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_SplitContainerMain)).EndInit();
            this.m_SplitContainerMain.ResumeLayout(false);
            this.m_Panel1.ResumeLayout(false);
            this.m_Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBoxSkipIDB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.m_MenuStrip2.ResumeLayout(false);
            this.m_MenuStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
