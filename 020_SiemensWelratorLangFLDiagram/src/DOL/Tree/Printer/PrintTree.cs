/*
 * Entry points that turn three kinds of tree into printed text. Each creates the printer for its
 * tree model and returns what that printer's PrintTree produces.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.CalcNode;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.ClassicNode;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Default;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer
{
    internal static class PrintTree
    {
        /// <remarks>
        /// Prints the given tree
        /// </remarks>
        public static string GetPrintedDefaultTree(IFLDTree tree)
        {
            // A null tree makes GetInstance throw ArgumentNullException from the TreePrinter
            // constructor.
            var printTree = TreePrinter.GetInstance(tree);
            var text = printTree.PrintTree();
            return text;
        }


        /// <remarks>
        /// Prints the given tree
        /// </remarks>
        public static string GetPrintedClassicNodeTree(IClassicNode root)
        {
            var printTree = ClassicNodeTreePrinter.GetInstance(root);
            var text = printTree.PrintTree();
            return text;
        }

        /// <remarks>
        /// Prints the given tree
        /// </remarks>
        public static string GetPrintedCalcTree(UrNode root)
        {
            var printTree = CalcTreePrinter.GetInstance(root);
            var text = printTree.PrintTree();
            return text;
        }
    }
}
