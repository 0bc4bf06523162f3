// Stands in for the Syncfusion control library (no registry serves it): a node of a TreeViewAdv.
// It holds its text, child nodes, expanded, checked, enabled and visible state; it numbers the
// rows the tree shows (the root is row 0 and is not drawn, its visible descendants follow in
// order), lays out and draws its own row (lines, plus/minus, check box, state image, text), and
// tells its tree before and after it expands, collapses or is checked.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdv
    {
        const int PlusMinusSize = 9;
        const int CheckSize = 13;
        const int Gap = 3;

        string m_Text;
        TreeViewAdv m_TreeView;
        bool m_Expanded, m_Checked, m_Visible = true, m_Enabled = true, m_PlusMinusVisible;
        int m_Width;

        /// <summary>The row's bounds in the tree's client area, set when the tree paints it.</summary>
        internal Rectangle iBounds;

        public TreeNodeAdv()
            : this(string.Empty)
        {
        }

        public TreeNodeAdv(string text)
        {
            m_Text = text ?? string.Empty;
            Nodes = new TreeNodeAdvCollection(this);
        }

        public TreeNodeAdvCollection Nodes { get; }

        public TreeNodeAdv Parent { get; internal set; }

        public TreeViewAdv TreeView
        {
            get => m_TreeView;
            internal set
            {
                m_TreeView = value;
                UpdatePlusMinusVisibility();
                foreach (TreeNodeAdv child in Nodes)
                {
                    child.TreeView = value;
                }
            }
        }

        public string Text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                Remeasure();
            }
        }

        /// <summary>The text shown when the mouse rests on the node; empty for none.</summary>
        public string HelpText { get; set; } = string.Empty;

        public Font Font => m_TreeView?.Font ?? Control.DefaultFont;

        /// <summary>The node's own background, painted under its row.</summary>
        public BrushInfo Background { get; set; } = BrushInfo.Empty;

        /// <summary>The depth: 0 for the root, 1 for a top level node.</summary>
        public int Level => Parent == null ? 0 : Parent.Level + 1;

        public bool HasChildren => Nodes.Count > 0;

        public bool IsSelected => m_TreeView != null && m_TreeView.SelectedNodes.Contains(this);

        public bool Enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                m_TreeView?.Invalidate();
            }
        }

        public bool Visible
        {
            get => m_Visible;
            set
            {
                if (m_Visible != value)
                {
                    m_Visible = value;
                    if (m_TreeView != null)
                    {
                        m_TreeView.NodesChanged();
                        m_TreeView.rootMaxXChanged(m_TreeView.Root.MaxX);
                    }
                }
            }
        }

        /// <summary>Expands or collapses the node; the tree's Before… handlers can refuse it.</summary>
        public bool Expanded
        {
            get => m_Expanded;
            set
            {
                if (m_Expanded == value)
                {
                    return;
                }
                TreeViewAdv tree = m_TreeView;
                if (tree != null && !tree.ExpandedChanging(this, value))
                {
                    return;
                }
                if (!value && tree != null && tree.SelectedNodes != null)
                {
                    foreach (TreeNodeAdv selected in tree.SelectedNodes.ToArray())
                    {
                        if (selected != this && IsAncestorOf(selected))
                        {
                            tree.ChangeSelectionOnCollapse(this, TreeViewAdvAction.Unknown);
                            break;
                        }
                    }
                }
                m_Expanded = value;
                if (tree != null)
                {
                    tree.NodesChanged();
                    tree.rootMaxXChanged(tree.Root.MaxX);
                    tree.ExpandedChanged(this, value);
                }
            }
        }

        /// <summary>Checks or clears the node; the tree's BeforeCheck handlers can refuse it. With
        /// interactive check boxes the child nodes follow.</summary>
        public bool Checked
        {
            get => m_Checked;
            set
            {
                if (m_Checked == value || !ApplyCheck(value))
                {
                    return;
                }
                if (m_TreeView != null && m_TreeView.InteractiveCheckBoxes)
                {
                    foreach (TreeNodeAdv node in SelfAndDescendants())
                    {
                        if (node != this && node.m_Checked != value)
                        {
                            node.ApplyCheck(value);
                        }
                    }
                    m_TreeView.OnAfterInteractiveChecks(new TreeNodeAdvEventArgs(this));
                }
            }
        }

        public void Expand()
        {
            Expanded = true;
        }

        public void Collapse()
        {
            Expanded = false;
        }

        public void ExpandAll()
        {
            Expanded = true;
            foreach (TreeNodeAdv child in Nodes)
            {
                child.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            foreach (TreeNodeAdv child in Nodes)
            {
                child.CollapseAll();
            }
            Expanded = false;
        }

        /// <summary>The number of child nodes, or of all nodes below this one.</summary>
        public int GetNodeCount(bool includeSubTrees)
        {
            int count = Nodes.Count;
            if (includeSubTrees)
            {
                foreach (TreeNodeAdv child in Nodes)
                {
                    count += child.GetNodeCount(true);
                }
            }
            return count;
        }

        /// <summary>The texts from the top level node down to this one, joined by the separator.</summary>
        public string GetPath(string separator)
        {
            List<string> texts = new List<string>();
            for (TreeNodeAdv node = this; node != null && node.Parent != null; node = node.Parent)
            {
                texts.Insert(0, node.Text);
            }
            string path = string.Join(separator, texts);
            return m_TreeView != null && m_TreeView.AddSeparatorAtEnd ? path + separator : path;
        }

        #region Rows

        /// <summary>The rows this node and its shown descendants take.</summary>
        public int VisibleNodeCount
        {
            get
            {
                if (!m_Visible)
                {
                    return 0;
                }
                int count = 1;
                if (m_Expanded)
                {
                    foreach (TreeNodeAdv child in Nodes)
                    {
                        count += child.VisibleNodeCount;
                    }
                }
                return count;
            }
        }

        /// <summary>The node's row in the tree: 0 for the root.</summary>
        public int TreeRowIndex
        {
            get
            {
                if (Parent == null)
                {
                    return 0;
                }
                int index = Parent.TreeRowIndex + (Parent.Visible ? 1 : 0);
                foreach (TreeNodeAdv sibling in Parent.Nodes)
                {
                    if (sibling == this)
                    {
                        break;
                    }
                    index += sibling.VisibleNodeCount;
                }
                return index;
            }
        }

        /// <summary>The node at a row counted from this node's own row (0), or null past the last.</summary>
        public TreeNodeAdv GetNodeAtAbsoluteRowIndex(int rowIndex)
        {
            if (rowIndex < 0 || !m_Visible)
            {
                return null;
            }
            if (rowIndex == 0)
            {
                return this;
            }
            if (!m_Expanded)
            {
                return null;
            }
            rowIndex--;
            foreach (TreeNodeAdv child in Nodes)
            {
                int rows = child.VisibleNodeCount;
                if (rowIndex < rows)
                {
                    return child.GetNodeAtAbsoluteRowIndex(rowIndex);
                }
                rowIndex -= rows;
            }
            return null;
        }

        /// <summary>The node on the next row, or null on the last.</summary>
        public TreeNodeAdv NextVisibleNode
        {
            get
            {
                if (m_Expanded)
                {
                    foreach (TreeNodeAdv child in Nodes)
                    {
                        if (child.Visible)
                        {
                            return child;
                        }
                    }
                }
                for (TreeNodeAdv node = this; node.Parent != null; node = node.Parent)
                {
                    TreeNodeAdvCollection siblings = node.Parent.Nodes;
                    for (int i = siblings.IndexOf(node) + 1; i < siblings.Count; i++)
                    {
                        if (siblings[i].Visible)
                        {
                            return siblings[i];
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>The node on the row before (the root before the first top level node).</summary>
        public TreeNodeAdv PrevVisibleNode
        {
            get
            {
                if (Parent == null)
                {
                    return null;
                }
                TreeNodeAdvCollection siblings = Parent.Nodes;
                for (int i = siblings.IndexOf(this) - 1; i >= 0; i--)
                {
                    if (siblings[i].Visible)
                    {
                        TreeNodeAdv node = siblings[i];
                        while (node.m_Expanded && node.LastVisibleChild != null)
                        {
                            node = node.LastVisibleChild;
                        }
                        return node;
                    }
                }
                return Parent;
            }
        }

        public TreeNodeAdv NextSelectableNode
        {
            get
            {
                TreeNodeAdv node = NextVisibleNode;
                while (node != null && !node.Enabled)
                {
                    node = node.NextVisibleNode;
                }
                return node;
            }
        }

        public TreeNodeAdv PrevSelectableNode
        {
            get
            {
                TreeNodeAdv node = PrevVisibleNode;
                while (node != null && !node.Enabled)
                {
                    node = node.PrevVisibleNode;
                }
                return node;
            }
        }

        TreeNodeAdv LastVisibleChild
        {
            get
            {
                for (int i = Nodes.Count - 1; i >= 0; i--)
                {
                    if (Nodes[i].Visible)
                    {
                        return Nodes[i];
                    }
                }
                return null;
            }
        }

        #endregion

        #region Layout

        public int Height => m_TreeView != null ? m_TreeView.ItemHeight : Control.DefaultFont.Height + 3;

        /// <summary>The width of the text.</summary>
        public int Width => m_Width;

        public Rectangle Bounds => iBounds;

        public Rectangle TextBounds => new Rectangle(iBounds.X + TextOffset, iBounds.Y, m_Width, Height);

        /// <summary>The part of the row that shows in a drag image.</summary>
        public Rectangle DragCueBounds => TextBounds;

        /// <summary>The plus/minus box of the row.</summary>
        public Rectangle PlusMinus => new Rectangle(iBounds.X + ColumnOffset, iBounds.Y + (Height - PlusMinusSize) / 2, PlusMinusSize, PlusMinusSize);

        Rectangle CheckBoxBounds => new Rectangle(iBounds.X + ColumnOffset + Indent, iBounds.Y + (Height - CheckSize) / 2, CheckSize, CheckSize);

        /// <summary>The right edge of the widest shown row in this subtree, with the tree not scrolled.</summary>
        public int MaxX
        {
            get
            {
                if (!m_Visible)
                {
                    return 0;
                }
                int max = Parent != null && m_TreeView != null ? m_TreeView.GutterSpace + TextOffset + m_Width : 0;
                if (m_Expanded)
                {
                    foreach (TreeNodeAdv child in Nodes)
                    {
                        max = Math.Max(max, child.MaxX);
                    }
                }
                return max;
            }
        }

        int Indent => m_TreeView != null ? m_TreeView.Indent : 19;

        /// <summary>Where the plus/minus column starts, from the row's left edge.</summary>
        int ColumnOffset => (Level - 1) * Indent - (m_TreeView == null || m_TreeView.NeedRootLinesSpace ? 0 : Indent);

        /// <summary>Where the text starts, after the column, check box, option button and state image.</summary>
        int TextOffset
        {
            get
            {
                int x = ColumnOffset + Indent;
                if (m_TreeView == null)
                {
                    return x;
                }
                if (m_TreeView.ShowCheckBoxes)
                {
                    x += CheckSize + Gap;
                }
                if (m_TreeView.ShowOptionButtons)
                {
                    x += CheckSize + Gap;
                }
                if (StateImageIndex >= 0)
                {
                    x += m_TreeView.StateImageList.ImageSize.Width + Gap;
                }
                return x;
            }
        }

        /// <summary>The state image shown: open, closed or no-children, or -1 for none.</summary>
        int StateImageIndex
        {
            get
            {
                ImageList images = m_TreeView?.StateImageList;
                if (images == null)
                {
                    return -1;
                }
                int index = !HasChildren ? m_TreeView.NoChildrenImgIndex : m_Expanded ? m_TreeView.OpenImgIndex : m_TreeView.ClosedImgIndex;
                return index >= 0 && index < images.Images.Count ? index : -1;
            }
        }

        /// <summary>Measures the texts of this node and all below it again and tells the tree the new widest row.</summary>
        public void RecalculateAllDimensions()
        {
            MeasureAll();
            if (m_TreeView != null)
            {
                m_TreeView.rootMaxXChanged(m_TreeView.Root.MaxX);
                m_TreeView.Invalidate();
            }
        }

        internal void MeasureAll()
        {
            m_Width = Parent != null && m_TreeView != null ? m_TreeView.MeasureString(m_Text, Font) : 0;
            foreach (TreeNodeAdv child in Nodes)
            {
                child.MeasureAll();
            }
        }

        void Remeasure()
        {
            if (m_TreeView == null)
            {
                return;
            }
            m_Width = Parent != null ? m_TreeView.MeasureString(m_Text, Font) : 0;
            m_TreeView.rootMaxXChanged(m_TreeView.Root.MaxX);
            m_TreeView.Invalidate();
        }

        #endregion

        #region Plus/minus, mouse, colours and drawing

        /// <summary>Works out again whether the row has room for a plus/minus box (the tree's
        /// ShowPlusMinus, and ShowRootLines for a top level node).</summary>
        public void UpdatePlusMinusVisibility()
        {
            m_PlusMinusVisible = m_TreeView != null && Level >= 1 && m_TreeView.ShowPlusMinus && (Level > 1 || m_TreeView.ShowRootLines);
        }

        public void UpdateAllPlusMinusVisibility()
        {
            UpdatePlusMinusVisibility();
            foreach (TreeNodeAdv child in Nodes)
            {
                child.UpdateAllPlusMinusVisibility();
            }
        }

        /// <summary>A box is drawn for a node with children (or, loading on demand, one not yet expanded).</summary>
        public bool ShouldDrawPlusMinus()
        {
            return m_PlusMinusVisible && (HasChildren || (m_TreeView.LoadOnDemand && !m_Expanded));
        }

        /// <summary>A left press at <paramref name="pt"/>: on the plus/minus it expands or collapses
        /// the node, on the check box it checks or clears it. Returns whether it did.</summary>
        public bool ProcessMouseDown(Point pt)
        {
            if (Parent == null || m_TreeView == null)
            {
                return false;
            }
            if (ShouldDrawPlusMinus() && PlusMinus.Contains(pt))
            {
                Expanded = !Expanded;
                return true;
            }
            if (m_TreeView.ShowCheckBoxes && m_Enabled && CheckBoxBounds.Contains(pt))
            {
                Checked = !Checked;
                return true;
            }
            return false;
        }

        public Color GetForeColor(bool selected, bool hot)
        {
            if (!m_Enabled)
            {
                return SystemColors.GrayText;
            }
            if (selected)
            {
                return m_TreeView.Focused ? m_TreeView.SelectedNodeForeColor : m_TreeView.InactiveSelectedNodeForeColor;
            }
            return hot ? SystemColors.HotTrack : m_TreeView.ForeColor;
        }

        /// <summary>Draws the row (the tree has painted its background): the line to the parent's
        /// line, the plus/minus, check box, option button, state image, text and focus frame.</summary>
        public void Draw(ThemedControlDrawing treeDrawing, ThemedControlDrawing buttonDrawing, Pen linePen, Point mousePos, bool mouseDown, TreeNodeAdvPaintEventArgs e)
        {
            TreeViewAdv tree = m_TreeView;
            Graphics g = e.Graphics;
            bool themed = tree.ThemesEnabled && XPThemes.IsThemedOS && XPThemes.IsThemeActive;
            Rectangle pm = PlusMinus;
            int midY = iBounds.Y + Height / 2;
            int x = iBounds.X + ColumnOffset + Indent;

            if (tree.ShowLines && (Level > 1 || tree.ShowRootLines))
            {
                g.DrawLine(linePen, pm.X + PlusMinusSize / 2, midY, x - 2, midY);
            }
            if (ShouldDrawPlusMinus())
            {
                if (themed && treeDrawing != null)
                {
                    treeDrawing.DrawThemeBackground(g, 2, m_Expanded ? 2 : 1, pm);
                }
                else
                {
                    if (!tree.TransparentControls)
                    {
                        g.FillRectangle(SystemBrushes.Window, pm);
                    }
                    g.DrawRectangle(SystemPens.ControlDark, pm.X, pm.Y, pm.Width - 1, pm.Height - 1);
                    g.DrawLine(SystemPens.ControlText, pm.X + 2, pm.Y + pm.Height / 2, pm.Right - 3, pm.Y + pm.Height / 2);
                    if (!m_Expanded)
                    {
                        g.DrawLine(SystemPens.ControlText, pm.X + pm.Width / 2, pm.Y + 2, pm.X + pm.Width / 2, pm.Bottom - 3);
                    }
                }
            }
            if (tree.ShowCheckBoxes)
            {
                Rectangle box = new Rectangle(x, iBounds.Y + (Height - CheckSize) / 2, CheckSize, CheckSize);
                bool pressed = mouseDown && box.Contains(mousePos);
                if (themed && buttonDrawing != null)
                {
                    buttonDrawing.DrawThemeBackground(g, 3, (m_Checked ? 5 : 1) + (!m_Enabled ? 3 : pressed ? 2 : 0), box);
                }
                else
                {
                    ButtonState state = (m_Checked ? ButtonState.Checked : ButtonState.Normal)
                        | (!m_Enabled ? ButtonState.Inactive : pressed ? ButtonState.Pushed : ButtonState.Normal);
                    ControlPaint.DrawCheckBox(g, box, state);
                }
                x += CheckSize + Gap;
            }
            if (tree.ShowOptionButtons)
            {
                Rectangle option = new Rectangle(x, iBounds.Y + (Height - CheckSize) / 2, CheckSize, CheckSize);
                ControlPaint.DrawRadioButton(g, option, (m_Checked ? ButtonState.Checked : ButtonState.Normal) | (!m_Enabled ? ButtonState.Inactive : ButtonState.Normal));
                x += CheckSize + Gap;
            }
            int image = StateImageIndex;
            if (image >= 0)
            {
                Size size = tree.StateImageList.ImageSize;
                tree.StateImageList.Draw(g, x, iBounds.Y + (Height - size.Height) / 2, image);
            }
            Rectangle text = TextBounds;
            TextRenderer.DrawText(g, m_Text, Font, text, e.ForeColor,
                TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPadding);
            if (e.Focused && tree.Focused && !tree.IsEditing)
            {
                ControlPaint.DrawFocusRectangle(g, text);
            }
        }

        #endregion

        internal IEnumerable<TreeNodeAdv> SelfAndDescendants()
        {
            yield return this;
            foreach (TreeNodeAdv child in Nodes)
            {
                foreach (TreeNodeAdv node in child.SelfAndDescendants())
                {
                    yield return node;
                }
            }
        }

        bool IsAncestorOf(TreeNodeAdv node)
        {
            for (TreeNodeAdv n = node; n != null; n = n.Parent)
            {
                if (n == this)
                {
                    return true;
                }
            }
            return false;
        }

        bool ApplyCheck(bool value)
        {
            if (m_TreeView != null)
            {
                TreeNodeAdvBeforeCheckEventArgs before = new TreeNodeAdvBeforeCheckEventArgs(this, value);
                m_TreeView.OnBeforeCheck(before);
                if (before.Cancel)
                {
                    return false;
                }
            }
            m_Checked = value;
            if (m_TreeView != null)
            {
                m_TreeView.Invalidate();
                m_TreeView.OnAfterCheck(new TreeNodeAdvEventArgs(this));
            }
            return true;
        }
    }
}
