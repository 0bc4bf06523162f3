/*
 * A calc node that owns a lazily allocated storage slot, exposes the output ident that generated
 * statements write to, and finds the IntermediateResultNode at the top of its ResultNode chain.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
    internal class StorageNode : CalcNode
    {
        public StorageNode(global::Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.CalcCompiler calcCompiler)
            : base(calcCompiler)
        {
        }

        internal Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent StorageSlot { get; private set; }

        private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetOutput()
        {
            if (StorageSlot == null)
            {
                StorageSlot = CalcCompiler.NextStorageSlot();
            }
            return StorageSlot;
        }

        public override Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent Output
        {
            get
            {
                // A node with a parent writes into its ResultNode's output if it has no left
                // sibling or its left sibling is an InputNode. Any other node gets its own slot,
                // requested from the compiler once and reused.
                return ((Parent != null) && ((Left == null) || Left as InputNode != null)) ? ResultNode.Output : GetOutput();
            }
        }

        public virtual TypeClass OperandType { get { return CalcCompiler.OutputType; } }

        public IntermediateResultNode Root
        {
            get
            {
                var root = this;
                // Stops at a null ResultNode or at a node that is its own ResultNode; the result
                // is null if that node is not an IntermediateResultNode.
                while (root.ResultNode != null && root != root.ResultNode)
                {
                    root = root.ResultNode as StorageNode;
                }

                return root as IntermediateResultNode;
            }
        }
    }
}
