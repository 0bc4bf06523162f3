/*
 * Mirrors a node tree from the PL logic into a WinForms TreeView and lists a chosen node's
 * reflected properties, with a text filter, in a ListBox. ShowTree attaches the logic object and
 * subscribes to its tree-change event, and RemoveTree undoes both; RefreshTree,
 * ExpandNodeAtLinePos and the change handler return early while no tree is attached. Each tree
 * item's Tag holds its PLINode and its text reads "(line/pos)  signature". Change events compare
 * that stored signature with the node's current one to color items red (disturbed) or violet
 * (changed). m_RawTreeContent keeps the unfiltered list lines so that Filter can rebuild the
 * ListBox without reflecting again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Text;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.Tree;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Color = System.Drawing.Color;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    [ExcludeFromCodeCoverage]
    public class IECPLTreeDisplay
    {
        // ---------------------------------------------------------------------------------------------------------------
        #region Member variables

        private readonly IIECPLTreeForm m_ParentForm;
        private readonly TreeView m_TreeView;
        private readonly ListBox m_ListBox;
        /// <summary>
        /// Unfiltered lines from the last FillListBox call; FillListBox and Filter add only the
        /// entries that contain m_CurrentFilter to the ListBox.
        /// </summary>
        private readonly IList<string> m_RawTreeContent;
        /// <summary>
        /// Starts empty so every line matches, because IndexOf with an empty string returns 0.
        /// </summary>
        private string m_CurrentFilter;
        /// <summary>
        /// True between ShowTree and RemoveTree; it keeps ShowTree from subscribing to the change
        /// event a second time.
        /// </summary>
        private bool m_TreeActive;
        /// <summary>
        /// Last valid caret position, used again when ExpandNodeAtLinePos gets null or a negative
        /// line or position, as it does after an automatic refresh.
        /// </summary>
        private IChangeNodeRC m_ChangeLastPosition;
        /// <summary>
        /// Kept across SaveXML calls as the dialog's default name; it is replaced by the code
        /// block's name whenever that service is available.
        /// </summary>
        private string m_FileName;
        private IPLLogic m_PLLogic;

        #endregion Member variables

        // ---------------------------------------------------------------------------------------------------------------
        #region Event Handling

        public event EventHandler<PLIChangedEventArgs> PLITreeChanged;

        #endregion Event Handling

        // ---------------------------------------------------------------------------------------------------------------
        #region Public

        public IECPLTreeDisplay(IIECPLTreeForm parentForm, TreeView treeView, ListBox listBox)
        {
            m_ParentForm = parentForm;
            m_TreeView = treeView;
            m_ListBox = listBox;
            m_RawTreeContent = new List<string>();
            m_CurrentFilter = string.Empty;
        }

        public TreeNode SelectedNode => m_TreeView.SelectedNode;

        /// <summary>
        /// Null before ShowTree and after RemoveTree.
        /// </summary>
        public PLINode RootNode => m_PLLogic?.Tree.Root as PLINode;

        /// <summary>
        /// While already active, this only rebuilds from the logic object stored by the first call,
        /// and the argument goes unused.
        /// </summary>
        public void ShowTree(IPLLogic plLogic)
        {
            if (!m_TreeActive)
            {
                m_TreeActive = true;
                m_PLLogic = plLogic;
                RefreshTree();

                plLogic.PLITreeChanged += OnPLITreeChanged;
            }
            else
            {
                RefreshTree();
            }
        }

        /// <summary>
        /// Unsubscribes before clearing m_PLLogic, because the handler has to be removed from that
        /// same object.
        /// </summary>
        public void RemoveTree()
        {
            if (m_TreeActive)
            {
                m_TreeActive = false;
                m_PLLogic.PLITreeChanged -= OnPLITreeChanged;
                m_TreeView.Nodes.Clear();
                m_PLLogic = null;
            }
        }

        /// <summary>
        /// The root itself is not shown. Only the root's first child becomes a top-level item, and
        /// its descendants are added recursively. An end-of-tree marker as the first child leaves
        /// the view empty.
        /// </summary>
        public void RefreshTree()
        {
            if (!m_TreeActive)
                return;

            // Clearing comes before the null check, so an active display with no logic still ends
            // up empty.
            m_TreeView.Nodes.Clear();

            if (m_PLLogic == null)
                return;

            PLINode node = m_PLLogic.Tree.Root as PLINode;
            node = node.FirstChild;

            if (node.IsEoT)
                return;

            TreeNode treeNode = new TreeNode();
            treeNode.Tag = node;
            treeNode.Text = $"{BuildNodeLinePos(node)}  {node.TestNodeSignature}";
            m_TreeView.Nodes.Add(treeNode);

            InsertChildNodes(treeNode, node);
        }

        /// <summary>
        /// Finds the tree item whose Tag is the node at the caret position, selects it, collapses
        /// everything else and expands its ancestors.
        /// </summary>
        public void ExpandNodeAtLinePos(IChangeNodeRC cp)
        {
            if (!m_TreeActive)
                return;

            // An invalid or null position keeps the previously stored one, so the last good
            // location is shown again.
            if (cp != null && cp.LineNo > -1 && cp.LinePos > -1)
            {
                m_ChangeLastPosition = cp;
            }

            IChangeNode changeNode = m_PLLogic.Tree.ChangeNodeFactory.Create(m_ChangeLastPosition);

            if (changeNode?.Node != null)
            {
                TreeNode workTreeNode = m_TreeView.Nodes.Count > 0 ? m_TreeView.Nodes[0] : null;

                // Searches every item in display order with GetNextTreeNode, comparing Tags by
                // reference; if nothing matches, workTreeNode ends null and nothing is selected.
                for (; workTreeNode != null; workTreeNode = GetNextTreeNode(workTreeNode))
                {
                    var node = workTreeNode.Tag as PLINode;

                    if (node == changeNode.Node)
                        break;
                }

                if (workTreeNode != null)
                {
                    // The list is filled before the selection changes, so it shows the matched
                    // node's properties.
                    if (m_ListBox != null)
                        FillListBox(workTreeNode);

                    // Collapse(false) collapses the top item and all its descendants, so only the
                    // path expanded below stays open.
                    m_TreeView.Nodes[0].Collapse(false);
                    m_TreeView.SelectedNode = workTreeNode;

                    // Expands from the selected item up to the top, so the item becomes visible.
                    for (; workTreeNode != null; workTreeNode = workTreeNode.Parent)
                    {
                        workTreeNode.Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a header line that carries a disturbed or changed suffix, then a type line. It
        /// then walks from the node's runtime type up through each base class: for each class it
        /// lists that class's own readable properties sorted by name, followed by a "BaseType:"
        /// line before the next class.
        /// </summary>
        public void FillListBox(TreeNode treeNode)
        {
            m_ListBox.Items.Clear();
            m_RawTreeContent.Clear();

            // A null item leaves both the ListBox and the cached lines empty.
            if (treeNode == null)
            {
                return;
            }

            PLINode node = treeNode.Tag as PLINode;

            if (node?.PLLogic?.Tree == null)
                return;

            string item;

            item = treeNode.Text;
            if (node.IsDisturbed)
            {
                item += " (disturbed!)";
            }
            else if (IsContentChanged(treeNode, node))
            {
                item += " (Content changed!)";
            }

            m_RawTreeContent.Add(item);

            Type type = node.GetType();
            item = "Type: " + type.Name;
            m_RawTreeContent.Add(item);

            // It is drained after each class, so the same property name in different classes of
            // the chain does not collide.
            var propertyLines = new SortedList<string, string>();

            while (type != null)
            {
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);

                foreach (PropertyInfo propInfo in properties)
                {
                    if (propInfo.CanRead)
                    {
                        bool skip = false;

                        // Properties that link to other nodes are recognized by type name and left
                        // out, together with the two test-string properties that already appear in
                        // the tree text.
                        if (propInfo.PropertyType.Name == nameof(IPLINode))
                        {
                            skip = true;
                        }
                        else
                        {
                            for (Type t = propInfo.PropertyType.BaseType; t != null; t = t.BaseType)
                            {
                                if (t.Name == nameof(PLIObject) || t.Name == nameof(IPLINode))
                                {
                                    skip = true;
                                    break;
                                }
                            }
                        }

                        if (skip)
                            continue;

                        if (propInfo.Name == nameof(IPLINode.TestNodeSignature))
                            continue;

                        if (propInfo.Name == nameof(IPLINode.TestTreeString))
                            continue;

                        object propVal = null;

                        // Reflection wraps an exception thrown by a getter in
                        // TargetInvocationException; its inner message is shown as the value, and
                        // the remaining properties are still listed.
                        try
                        {
                            propVal = propInfo.GetValue(node, null);
                        }
                        catch (TargetInvocationException e)
                        { 
                            propVal = e.InnerException.Message;
                        }

                        string propStr;

                        if (propVal == null)
                        {
                            propStr = "null";
                        }
                        else
                        {
                            // The subclass hook is tried first; a null result falls through to the
                            // default formatting below.
                            propStr = SpecialHandling(propInfo.Name, propVal);

                            if (propStr == null)
                            {
                                // Strings are quoted, so an empty string shows as "" and a null
                                // value shows as the bare word null.
                                if (propInfo.PropertyType.Name == nameof(String))
                                {
                                    propStr = "\"" + propVal + "\"";
                                }
                                else if (propVal is IMessageCell cell)
                                {
                                    propStr = "\"" + cell.Text + "\"";
                                }
                                else if (propVal is IIdent ident)
                                {
                                    propStr = "\"" + ident.RefId + "\"";
                                }
                                else if (propVal is IPLICodeFormattingInfo info)
                                {
                                    propStr =
                                        $"Indent: {info.Indent} " +
                                        $"Outdent: {info.Outdent} " +
                                        $"NoSpaceBefore: {info.NoSpaceBefore} " +
                                        $"KeepSpaceBefore: {info.KeepSpaceBefore} " +
                                        $"NoSpaceAfter: {info.NoSpaceAfter} " +
                                        $"NewlineBefore: {info.NewLineBefore} " +
                                        $"TriggerStatementFormatting: {info.TriggerStatementFormatting} " +
                                        $"StoreNegativeOutdent: {info.StoreNegativeOutdent} " +
                                        $"TrailingBlanks: {info.TrailingBlanks}";
                                }
                                else
                                {
                                    propStr = propVal.ToString();
                                }
                            }
                        }

                        // For example, a string property Name holding x becomes the line "  Name =
                        // "x"".
                        propertyLines.Add(propInfo.Name, string.Format("  {0} = {1}", propInfo.Name, propStr));
                    }
                }

                // Removing from index 0 each time moves the lines in key order, so each class's
                // properties appear alphabetically under it.
                while (propertyLines.Count > 0)
                {
                    m_RawTreeContent.Add(propertyLines.Values[0]);
                    propertyLines.RemoveAt(0);
                }

                type = type.BaseType;

                if (type != null)
                {
                    m_RawTreeContent.Add("BaseType: " + type.Name);
                }
            }

            m_RawTreeContent
                .Where(entry => entry.IndexOf(m_CurrentFilter, StringComparison.InvariantCultureIgnoreCase) >= 0)
                .ForEach(entry => m_ListBox.Items.Add(entry));
        }

        /// <summary>
        /// Override point for subclasses that format certain properties themselves; returning null
        /// means the default formatting applies.
        /// </summary>
        protected virtual string SpecialHandling(string name, object propVal)
        {
            return null;
        }

        /// <summary>
        /// Compares the signature stored in the item's text, which may be stale after edits, with
        /// the node's current signature.
        /// </summary>
        internal bool IsContentChanged(TreeNode treeNode, PLINode node)
        {
            return GetSignature(treeNode) != node.TestNodeSignature;
        }

        /// <summary>
        /// Writes the tree's XML text to a file the user picks. The default name is the code
        /// block's name when the language service supplies one, and otherwise the name from the
        /// previous save.
        /// </summary>
        public void SaveXML(string ext = null, string extDescr = null)
        {
            if (m_PLLogic == null)
                return;

            ILanguageServiceProvider languageServiceProvider = ((IUseLanguageServices) m_PLLogic).LanguageServiceProvider;
            ICodeBlock target = languageServiceProvider?.GetLanguageService(typeof(ICodeBlock)) as ICodeBlock;

            if (target != null)
            {
                m_FileName = target.Name;
            }

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = m_FileName;

            if (ext != null && extDescr != null)
            {
                // The filter string alternates descriptions and patterns separated by "|"; for
                // example, ext ".xml" with description "XML" gives "XML (*.xml)|*.xml|All
                // (*.*)|*.*".
                dialog.Filter =
                    $"{extDescr} (*{ext})|*{ext}|" +
                    $"All (*.*)|*.*";
                dialog.DefaultExt = ext;
            }
            else
            {
                dialog.Filter =
                    $"All (*.*)|*.*";
                dialog.DefaultExt = ext;
            }

            dialog.RestoreDirectory = true;

            DialogResult dr = dialog.ShowDialog();

            if (dr == DialogResult.OK)
            {
                m_FileName = dialog.FileName;
                // WriteAllText replaces an existing file, and the chosen path becomes the default
                // for the next save.
                File.WriteAllText(m_FileName, m_PLLogic.Tree.XML);
            }
        }

        #endregion Public

        // ---------------------------------------------------------------------------------------------------------------
        #region Event Handling

        private void OnPLITreeChanged(object sender, PLIChangedEventArgs e)
        {
            if (!m_TreeActive)
                return;

            // The changed range is the first result's start and end nodes, widened to the start
            // and end of their lines.
            bool outOfSync = false;
            PLINode start = null;
            PLINode end = null;

            if (e.Result != null && e.Result.Count > 0)
            {
                start = e.Result[0].Result.Start.Node as PLINode;

                if (start != null)
                {
                    start = start.LineStart;
                }

                end = e.Result[0].Result.End.Node as PLINode;

                if (end != null)
                {
                    end = end.LineEnd;
                }
            }

            TreeNode treeNode = m_TreeView.Nodes.Count > 0 ? m_TreeView.Nodes[0] : null;

            // When either bound is missing, checking is on from the first item, so the whole tree
            // is examined.
            bool enableFlagActive = (start == null) || (end == null);

            // Visits every item in display order. Disturbed nodes turn red wherever they are.
            // Inside the range from start to end, an item with a stale signature turns violet;
            // otherwise its line/pos prefix is rebuilt while it keeps its stored signature, so
            // items on shifted lines show new positions.
            while (treeNode != null)
            {
                PLINode node = treeNode.Tag as PLINode;

                if (node != null)
                {
                    if (node.IsDisturbed)
                    {
                        treeNode.ForeColor = Color.Red;
                        outOfSync = true;
                    }
                    else
                    {
                        if (!enableFlagActive && node == start)
                        {
                            enableFlagActive = true;
                        }

                        if (enableFlagActive)
                        {
                            if (IsContentChanged(treeNode, node))
                            {
                                treeNode.ForeColor = Color.DarkViolet;
                                outOfSync = true;
                            }
                            else
                            {
                                treeNode.Text = $"{BuildNodeLinePos(node)}  {GetSignature(treeNode)}";
                            }
                        }

                        // Checking switches off after the end node is processed, so the end node
                        // itself is included.
                        if (node == end)
                        {
                            enableFlagActive = false;
                        }
                    }
                }

                treeNode = GetNextTreeNode(treeNode);
            }

            if (m_ListBox != null)
            {
                FillListBox(m_TreeView.SelectedNode);
            }

            // With auto refresh on, any out-of-sync item triggers a full rebuild, then reselects
            // the last stored caret position.
            if (outOfSync && m_ParentForm.AutoRefresh)
            {
                RefreshTree();
                ExpandNodeAtLinePos(null);
            }

            // Listeners receive the original event only when auto refresh is on.
            if (PLITreeChanged != null && m_ParentForm.AutoRefresh)
            {
                PLITreeChanged(this, e);
            }
        }

        #endregion Event Handling

        // ---------------------------------------------------------------------------------------------------------------
        #region Helper functions 

        private static TreeNode GetNextTreeNode(TreeNode treeNode)
        {
            // Returns the next item in depth-first pre-order: the first child, else the next
            // sibling, else the next sibling of the nearest ancestor that has one. It returns null
            // after the last item.
            TreeNode ret = null;

            if (treeNode.FirstNode != null)
            {
                ret = treeNode.FirstNode;
            }
            else if (treeNode.NextNode != null)
            {
                ret = treeNode.NextNode;
            }
            else
            {
                TreeNode tmp = treeNode.Parent;

                while (tmp != null && tmp.NextNode == null)
                {
                    tmp = tmp.Parent;
                }

                if (tmp != null)
                {
                    ret = tmp.NextNode;
                }
            }

            return ret;
        }

        /// <summary>
        /// Recurses once per tree level, adding each child in sibling order before the child's own
        /// descendants.
        /// </summary>
        private static void InsertChildNodes(TreeNode parentTreeNode, PLINode parentNode)
        {
            if (parentNode.FirstChild == null)
                return;

            for (PLINode node = parentNode.FirstChild; node != null; node = node.NextSib)
            {
                TreeNode treeNode = new TreeNode();

                treeNode.Tag = node;

                if (node.IsDisturbed)
                {
                    treeNode.ForeColor = Color.Red;
                    // The placeholder prefix still ends in ")", so GetSignature can read the
                    // signature from it.
                    treeNode.Text = $"(---/--)  {node.TestNodeSignature}";
                }
                else
                {
                    treeNode.Text = $"{BuildNodeLinePos(node)}  {node.TestNodeSignature}";
                }

                parentTreeNode.Nodes.Add(treeNode);

                InsertChildNodes(treeNode, node);
            }
        }

        /// <summary>
        /// Returns the text after the first ")" plus the two spaces that follow it. For example, in
        /// "(012/05)  foo" the ")" is at index 7, so the signature starts at index 10 and is "foo".
        /// The result is empty when there is no ")" or nothing follows it.
        /// </summary>
        private static string GetSignature(TreeNode treeNode)
        {
            const int blanks = 3;
            string signature = "";
            int index = treeNode.Text.IndexOf(')');

            if (index > 0 && index + blanks < treeNode.Text.Length)
            {
                signature = treeNode.Text.Substring(index + blanks);
            }

            return signature;
        }

        private static string BuildNodeLinePos(PLINode node)
        {
            int lineNr = node.LineNumber + 1;
            int linePos = node.PLLogic.Tree.LinePosOfElement(node, 0) + 1;

            StringBuilder linePosBuilder = new StringBuilder();
            linePosBuilder.Append("(");
            linePosBuilder.Append(lineNr.ToString("000"));
            linePosBuilder.Append("/");
            linePosBuilder.Append(linePos.ToString("00"));
            linePosBuilder.Append(")");

            return linePosBuilder.ToString();
        }

        /// <summary>
        /// Case-insensitive substring filter over the cached lines. The text is stored so that the
        /// next FillListBox applies the same filter.
        /// </summary>
        public virtual void Filter(string boxText)
        {
            m_CurrentFilter = boxText;
            IEnumerable<string> filteredList = m_RawTreeContent
                .Where(item => item.IndexOf(boxText, StringComparison.InvariantCultureIgnoreCase) >= 0);

            m_ListBox.Items.Clear();
            filteredList.ForEach(item => m_ListBox.Items.Add(item));
        }

        #endregion Helper functions
    }
}
