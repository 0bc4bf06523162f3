/*
 * Checks the tab, auto-hide tab, tree, combo and font controls in two ways. Some tests run a named
 * scenario through Host.Run with string arguments and match substrings of the text report it
 * returns, so any change to that report's wording must be matched here. Other tests build the
 * controls directly, attach event handlers and check properties, selection and thrown exceptions.
 * Every control is disposed by a using block, and the key-handling and data-binding tests first
 * place the control on a Form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Start;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace Tests
{
    public class WindowsFormsToolsTests
    {
        [Fact]
        public void ControlsFormShowsAndPaintsEveryControl()
        {
            string result = Host.Run("controls-form", "1000");

            // Each control line ends in "painted", and the final DoesNotContain check fails the
            // test if any line reports "not painted".
            Assert.Contains("TabControlAdv: General, Tags, Alarms; selected Tags; painted", result);
            Assert.Contains("AHTabControlBase: Output, Errors; painted", result);
            Assert.Contains("TreeViewAdv: rows Project, PLC_1, Program blocks, Tags, HMI_1; selected Tags; painted", result);
            Assert.Contains("ComboBoxAdv: 3 items; selected Real; painted", result);
            // Only the label is matched, so the font shown after it is left open.
            Assert.Contains("FontComboBox:", result);
            Assert.DoesNotContain("not painted", result);
        }

        [Fact]
        public void TabsSelectMovesTheSelectionOffADisabledTab()
        {
            // The leading minus goes with the disabled tab this test is about, so a request for
            // index 1 ends on "2 Alarms".
            string result = Host.Run("tabs-select", "General,-Tags,Alarms", "1");

            Assert.Contains("selected: 2 Alarms", result);
            // The event order shows the selection first reaches the disabled tab and only then
            // moves on to index 2.
            Assert.Contains("events: changing to 1, changed to 1, changing to 2, changed to 2", result);
        }

        [Fact]
        public void FontChooseSelectsTheFamilyInBothControls()
        {
            // The family comes from the fonts installed on the running machine, so the test adapts
            // to its font set, and First throws if no family supports Regular.
            string family = FontFamily.Families.First(f => f.IsStyleAvailable(FontStyle.Regular)).Name;

            string result = Host.Run("font-choose", family);

            Assert.Contains($"FontComboBox: {family} (", result);
            Assert.Contains($"FontListBox: {family} (", result);
            // An unknown family name is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Host.Run("font-choose", "No Such Family"));
        }

        [Fact]
        public void TreeExpandShowsTheRowsOfTheExpandedNodes()
        {
            // The first argument lists slash paths that build the tree, and the remaining
            // arguments are the paths to expand, in order.
            string result = Host.Run("tree-expand", "Project/PLC_1/Blocks,Project/PLC_1/Tags,Project/HMI_1", "Project", "Project/PLC_1");

            // Each row is indented two spaces per depth and prefixed "- " if expanded or two
            // spaces otherwise. PLC_1 at depth 1 gives "  - PLC_1", and Blocks at depth 2 gives
            // four spaces plus two, "      Blocks".
            Assert.Equal(string.Join(Environment.NewLine, "- Project", "  - PLC_1", "      Blocks", "      Tags", "    HMI_1",
                "events: expanding Project, expanded Project, expanding PLC_1, expanded PLC_1"), result);
            // Project/HMI_1 was never built here, so expanding it throws.
            Assert.Throws<ArgumentException>(() => Host.Run("tree-expand", "Project/PLC_1", "Project/HMI_1"));
        }

        [Fact]
        public void ComboSelectPrefersTheExactItemOverAPrefix()
        {
            // An exact match ("Int", index 1) wins over an earlier item that only shares the
            // prefix.
            Assert.Equal("selected 1: Int", Host.Run("combo-select", "Integer,Int", "Int"));
            // "Integ" matches only Integer by prefix, which gives index 0.
            Assert.Equal("selected 0: Integer", Host.Run("combo-select", "Integer,Int", "Integ"));
        }

        [Fact]
        public void TabControlRefusesNegativeSizesForeignChildrenAndACancelledChange()
        {
            using (TabControlAdv tabs = new TabControlAdv())
            {
                tabs.TabPages.Add(new TabPageAdv("A"));
                tabs.TabPages.Add(new TabPageAdv("B"));
                // Any change to index 1 is cancelled.
                tabs.SelectedIndexChanging += (s, e) => e.Cancel = e.NewSelectedIndex == 1;

                Assert.Throws<ArgumentException>(() => tabs.ItemSize = new Size(-1, 10));
                Assert.Throws<ArgumentException>(() => tabs.Padding = new Point(0, -1));
                // Only tab pages may be added as children, so a Button is refused.
                Assert.Throws<ArgumentException>(() => tabs.Controls.Add(new Button()));
                tabs.SelectedIndex = 1;
                // The cancelled change leaves the first tab selected.
                Assert.Equal("A", tabs.SelectedTab.Text);
            }
        }

        [Fact]
        public void CtrlPageDownSelectsTheNextTabAndCtrlPageUpThePreviousOne()
        {
            using (Form form = new Form())
            using (KeyedTabControl tabs = new KeyedTabControl())
            {
                form.Controls.Add(tabs);
                tabs.TabPages.Add(new TabPageAdv("A"));
                tabs.TabPages.Add(new TabPageAdv("B"));
                tabs.TabPages.Add(new TabPageAdv("C"));
                tabs.SelectedIndex = 0;

                tabs.Press(Keys.Control | Keys.PageDown);
                Assert.Equal("B", tabs.SelectedTab.Text);
                tabs.Press(Keys.Control | Keys.PageUp);
                Assert.Equal("A", tabs.SelectedTab.Text);
            }
        }

        /// <summary>
        /// This subclass only exposes the protected ProcessCmdKey, and Press passes a default
        /// Message so the keys argument carries the input.
        /// </summary>
        private class KeyedTabControl : TabControlAdv
        {
            public void Press(Keys keys)
            {
                Message msg = new Message();
                ProcessCmdKey(ref msg, keys);
            }
        }

        [Fact]
        public void RemovingAPageFromTheControlsRemovesItsTab()
        {
            using (TabControlAdv tabs = new TabControlAdv())
            {
                TabPageAdv a = new TabPageAdv("A"), b = new TabPageAdv("B");
                // Pages are added through Controls rather than TabPages, and TabCount still counts
                // them.
                tabs.Controls.Add(a);
                tabs.Controls.Add(b);

                tabs.Controls.Remove(a);

                Assert.Equal(1, tabs.TabCount);
                // Removing the first page leaves B as the selected tab.
                Assert.Same(b, tabs.SelectedTab);
            }
        }

        [Fact]
        public void AutoHideTabsUseTheirOwnRendererOnlyInOneRow()
        {
            using (AHTabControlBase tabs = new AHTabControlBase())
            {
                // The second page is never added, and it is only used to show that names differ
                // per page.
                AHTabPage first = new AHTabPage(null, "Output", -1), second = new AHTabPage(null, "Errors", -1);
                tabs.TabPages.Add(first);

                Assert.IsType<AHTabRenderer>(tabs.Renderer);
                Assert.Equal(new Point(3, 3), ((TabGroupData)first.TabData).Padding);
                Assert.NotEqual(first.Name, second.Name);
                // Turning on Multiline swaps in the multiline renderer, and after that no group
                // item rectangle is reported.
                tabs.Multiline = true;
                Assert.IsType<MultilineTabPanelRenderer>(tabs.Renderer);
                Assert.Equal(Rectangle.Empty, tabs.GetGroupItemRect(0, 0));
            }
        }

        [Fact]
        public void CancelledExpandKeepsTheNodeCollapsed()
        {
            using (TreeViewAdv tree = new TreeViewAdv())
            {
                TreeNodeAdv parent = new TreeNodeAdv("P");
                parent.Nodes.Add(new TreeNodeAdv("C"));
                tree.Nodes.Add(parent);
                // Every expansion is vetoed.
                tree.BeforeExpand += (s, e) => e.Cancel = true;

                parent.Expand();

                Assert.False(parent.Expanded);
                // One is subtracted from the root's count so that only the nodes below the root
                // are counted, which leaves just P.
                Assert.Equal(1, tree.Root.VisibleNodeCount - 1);
            }
        }

        [Fact]
        public void SelectionLeavesCollapsedAndRemovedNodesAndRefusesTheRootAndForeignNodes()
        {
            using (TreeViewAdv tree = new TreeViewAdv())
            {
                TreeNodeAdv parent = new TreeNodeAdv("P"), child = new TreeNodeAdv("C"), other = new TreeNodeAdv("O");
                parent.Nodes.Add(child);
                tree.Nodes.Add(parent);
                tree.Nodes.Add(other);
                parent.Expand();

                tree.SelectedNode = child;
                parent.Collapse();
                // Collapsing the parent of the selected node moves the selection up to that
                // parent.
                Assert.Same(parent, tree.SelectedNode);

                tree.SelectedNode = other;
                tree.Nodes.Remove(other);
                // Removing the selected node clears the selection.
                Assert.Null(tree.SelectedNode);

                tree.SelectedNode = tree.Root;
                // The root cannot be selected, so the assignment leaves the selection null.
                Assert.Null(tree.SelectedNode);
                // Nodes from outside this tree are refused as selections.
                Assert.Throws<ArgumentException>(() => tree.SelectedNodes.Add(new TreeNodeAdv("foreign")));
            }
        }

        [Fact]
        public void BeforeSelectCanVetoAndPathsResolveToTheFirstMatch()
        {
            // AddSeparatorAtEnd makes built paths end with the separator, which gives "A/B/"
            // below.
            using (TreeViewAdv tree = new TreeViewAdv { PathSeparator = "/", AddSeparatorAtEnd = true })
            {
                TreeNodeAdv first = new TreeNodeAdv("A"), second = new TreeNodeAdv("A");
                first.Nodes.Add(new TreeNodeAdv("B"));
                tree.Nodes.Add(first);
                tree.Nodes.Add(second);
                // A selection that includes the second node is vetoed.
                tree.BeforeSelect += (s, e) => e.Cancel = e.SelectedNodes.Contains(second);

                tree.SelectedNode = second;

                Assert.Null(tree.SelectedNode);
                // Both root nodes are named A, and the path resolves through the first one, the
                // only one with child B.
                Assert.Same(first.Nodes[0], tree.GetNodeFromPath("A/B"));
                Assert.Equal("A/B/", tree.GetPathFromNode(first.Nodes[0]));
            }
        }

        [Fact]
        public void ComboFollowsItsDataSourceAndFindsNoNullText()
        {
            using (Form form = new Form())
            using (ComboBoxAdv combo = new ComboBoxAdv())
            {
                string[] items = { "Bool", "Int", "Real" };
                form.Controls.Add(combo);
                combo.DataSource = items;

                // Moving the binding position to 2 makes the combo select Real.
                form.BindingContext[items].Position = 2;

                Assert.Equal(2, combo.SelectedIndex);
                Assert.Equal(-1, combo.FindString(null));
                // Searching for null finds nothing and returns -1.
                Assert.Equal(-1, combo.FindStringExact(null, 0));
            }
        }

        [Fact]
        public void FontListsFillOnceWithRegularFamiliesOnly()
        {
            using (FontComboBox combo = new FontComboBox())
            using (FontListBox list = new FontListBox())
            {
                // The expected count is taken from the installed families that support Regular.
                int regular = FontFamily.Families.Count(f => f.IsStyleAvailable(FontStyle.Regular));

                combo.Fill();
                list.Fill();

                Assert.Equal(regular, combo.Items.Count);
                Assert.Equal(regular, list.Items.Count);
                // The font combo does not allow typed text.
                Assert.Equal(ComboBoxStyle.DropDownList, combo.DropDownStyle);
            }
        }
    }
}
