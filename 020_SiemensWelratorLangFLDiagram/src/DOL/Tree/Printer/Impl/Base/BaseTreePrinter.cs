/*
 * Renders a tree of INodePrinter nodes as multi-line text on a grid of levels (rows) and columns.
 * A subclass supplies the tree through WrapTreeReturnRootNode. PrintTree then flattens it, sizes
 * each row and column into a Config, and writes every text line cell by cell. Cells are padded to
 * the column width with spaces, or with dashes on a row's first line to join siblings. A '|' marks
 * a node that has children on the lines below its text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base
{
    internal abstract class BaseTreePrinter : ITreePrinter
    {
        /// <summary>
        /// This is added to each column's widest text, and the padding forms the gap and carries
        /// the dash connectors.
        /// </summary>
        private const int m_CharsBetweenColumns = 2;
        private const int m_LinesBetweenRows = 2;

        /// <summary>
        /// The implementation returns the printer tree's root, starting at level 0 with column
        /// passed by ref so it may advance it. If it returns null, PrintTree returns null.
        /// </summary>
        protected abstract INodePrinter WrapTreeReturnRootNode(int level, ref int column);

        protected BaseTreePrinter()
        {
        }

        string ITreePrinter.PrintTree()
        {
            int column = 0;

            INodePrinter root = WrapTreeReturnRootNode(0, ref column);
            if (root == null)
            {
                return null;
            }

            IList<INodePrinter> allNodes = GetAllNodesFromTree(root);

            int columnMin = allNodes.Select(a => a.Column).Min();
            int columnMax = allNodes.Select(a => a.Column).Max();
            int rowMin = allNodes.Select(a => a.Level).Min();
            int rowMax = allNodes.Select(a => a.Level).Max();

            IList<Config> configRows = GetRowHight(allNodes, rowMin, rowMax);
            IList<Config> configColumns = GetColumnWidth(allNodes, columnMin, columnMax);

            StringBuilder strTreeBuilder = new StringBuilder();
            foreach (Config configRow in configRows)
            {
                for (int rowN = rowMin; rowN < configRow.Max; rowN++)
                {
                    int colNumber = columnMin;
                    while (colNumber <= columnMax)
                    {
                        // configColumns holds the first column at index 0, so indexing by
                        // colNumber assumes columnMin is 0.
                        Config configColumn = configColumns[colNumber];

                        INodePrinter node = configRow.Nodes.Where(a => a.Column == colNumber).FirstOrDefault();

                        string text;
                        if (node != null && node.OutputText != null && node.OutputText.Count() > rowN)
                        {
                            text = node.OutputText[rowN];
                        }
                        else
                        {
                            text = string.Empty;
                        }

                        strTreeBuilder.Append(text);

                        string spaceSymbol = " ";
                        // Connectors appear only on a row's first line: dashes follow a node that
                        // has a right sibling, and they continue across empty cells whose nearest
                        // node to the left has one.
                        if (rowN == 0)
                        {
                            if (node != null && node.Right != null)
                            {
                                spaceSymbol = "-";
                            }
                            else if (colNumber > 0 && node == null)
                            {
                                // look for left of this null cell the root of the tree
                                INodePrinter _root = null;
                                for (int i = colNumber - 1; i >= 0; i--)
                                {
                                    _root = configRow.Nodes.Where(a => a.Column == i).FirstOrDefault();
                                    if (_root != null)
                                    {
                                        break;
                                    }
                                }
                                if (_root != null && _root.Right != null)
                                {
                                    spaceSymbol = "-";
                                }
                            }
                        }

                        StringBuilder sBuilderSpacer = new StringBuilder();
                        // The cell is padded to the column's Max. For example, 4 characters of
                        // text in a column whose widest text is 6 get 8 - 4 = 4 pad characters.
                        for (int i = text.Length; i < configColumn.Max; i++)
                        {
                            sBuilderSpacer.Append(spaceSymbol);
                        }

                        // On lines past a node's text, a node with children gets '|' in the cell's
                        // first position. Max is at least m_CharsBetweenColumns, so index 0
                        // exists.
                        if (text.Length == 0)
                        {
                            if (node != null && node.First != null)
                            {
                                sBuilderSpacer[0] = '|';
                            }
                        }

                        strTreeBuilder.Append(sBuilderSpacer.ToString());
                        colNumber = colNumber + 1;
                    }

                    strTreeBuilder.AppendLine();
                }
            }
            return strTreeBuilder.ToString();
        }

        private IList<INodePrinter> GetAllNodesFromTree(INodePrinter root)
        {
            List<INodePrinter> result = new List<INodePrinter>();
            GetAllNodesFromTree(result, root);
            return result;
        }

        /// <summary>
        /// The tree is visited in pre-order through First and Right. The Contains check lists a
        /// node reached twice only once, though its children are walked again.
        /// </summary>
        private void GetAllNodesFromTree(IList<INodePrinter> nodes, INodePrinter current)
        {
            if (current == null)
            {
                return;
            }
            if (nodes.Contains(current) == false)
            {
                nodes.Add(current);
            }
            INodePrinter node = current.First;
            while (node != null)
            {
                GetAllNodesFromTree(nodes, node);
                node = node.Right;
            }
        }

        private IList<Config> GetColumnWidth(IList<INodePrinter> nodes, int columnMin, int columnMax)
        {
            List<Config> allConfigs = new List<Config>(columnMax);

            for (int column = columnMin; column <= columnMax; column++)
            {
                IList<INodePrinter> nodesInCol = nodes.Where(a => a.Column == column).ToList();

                // Every column from columnMin to columnMax needs at least one node, each with
                // non-empty OutputText, because Min or Max over an empty sequence throws.
                // PrintTree reads only Max.
                int min = nodesInCol
                    .Select(a => a.OutputText.Select(__ => __.Length).Min())
                    .Min();

                int max = nodesInCol
                    .Select(a => a.OutputText.Select(__ => __.Length).Max())
                    .Max() + m_CharsBetweenColumns;

                allConfigs.Add(new Config { Min = min, Max = max, Nodes = nodesInCol });
            }
            return allConfigs;
        }

        private IList<Config> GetRowHight(IList<INodePrinter> nodes, int rowMin, int rowMax)
        {
            List<Config> allConfigs = new List<Config>(rowMax);

            for (int row = rowMin; row <= rowMax; row++)
            {
                IList<INodePrinter> nodesInRow = nodes.Where(a => a.Level == row).ToList();

                // Each level from rowMin to rowMax needs a node, because Min and Max throw on an
                // empty row.
                int min = nodesInRow
                    .Select(a => a.OutputText.Count)
                    .Min();

                int max = nodesInRow
                    .Select(a => a.OutputText.Count)
                    .Max() + m_LinesBetweenRows;

                allConfigs.Add(new Config { Min = min, Max = max, Nodes = nodesInRow });
            }
            return allConfigs;
        }
    }

    internal class Config
    {
        public int Min { get; set; }
        public int Max { get; set; }
        public IList<INodePrinter> Nodes { get; set; }
    }
}
