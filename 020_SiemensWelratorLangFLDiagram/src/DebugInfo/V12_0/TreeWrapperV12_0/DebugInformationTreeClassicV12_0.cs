namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.FLD;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System.Collections.Generic;

    /// <summary>
    /// Wraps one IFLDTree. Its debug nodes are always DebugInformationNodeClassicV12_0 because
    /// CreateNodeObject creates that type, so the typed accessors below can cast to it.
    /// </summary>
    internal class DebugInformationTreeClassicV12_0 : DebugInformationTreeBase
    {
        // -------------------------------------------------------------------
        #region Initialization

        /// <summary>
        /// Constructor, each Tree node maps to a debug information node.
        /// </summary>
        /// <param name="debugInformationNet">The Debug Informaiton Net for which the Debug Information is created.</param>
        /// <param name="tree">The DOL Diagram for which the Debug Informaiton Node is crerated.</param>
        DebugInformationTreeClassicV12_0(DebugInformationNetBase debugInformationNet, IFLDTree tree)
            : base(debugInformationNet, tree)
        {
        }

        #endregion Initialization
        // -------------------------------------------------------------------

        /// <summary>
        /// Return the root node.
        /// </summary>
        public new DebugInformationNodeClassicV12_0 Root
        {
            get
            {
                // Null when the base root is not set or is not a DebugInformationNodeClassicV12_0.
                return base.Root as DebugInformationNodeClassicV12_0;
            }
        }

        /// <summary>
        /// Returns the IDictionary for the existing IFLDWire objects in the IFLDNet for this tree.
        /// </summary>
        public IDictionary<int, IFLDWire> Wires
        {
            get
            {
                // Null when the tree or its net is missing, so callers must check before use.
                return (Tree != null && Tree.Net != null) ? Tree.Net.Wires : null;
            }
        }

        /// <summary>
        /// Returns the IDebugBlockInformation object for the IFLDTree for this tree.
        /// </summary>
        public IDebugBlockInformation DebugBlockInformation
        {
            get
            {
                // Null under the same conditions as Wires.
                return (Tree != null && Tree.Net != null) ? Tree.Net.Dependency.DebugBlockInformation : null;
            }
        }

        /// <summary>
        /// Returns the IFLDNet object for the IFLDTree for this tree.
        /// </summary>
        public IFLDNet Net
        {
            get
            {
                // Unlike Wires, there is no null check here, so Tree must be set.
                return Tree.Net;
            }
        }

        /// <summary>
        /// Returns a pointer to DebugInformationNetClassic from Base DebugInformationNet
        /// </summary>
        public new DebugInformationNetClassicV12_0 DebugInformationNet
        {
            get
            {
                return base.DebugInformationNet as DebugInformationNetClassicV12_0;
            }
        }

        /// <summary>
        /// Create a debug informaiton node.
        /// </summary>
        /// <param name="nodeCurrent">The node for which the node information should be created.</param>
        /// <param name="dINodeParent">The parent of the DINode being created, null for the root node.</param>
        /// <returns>The DebugInformationNodeClassicV12_0 created for the node pointed to by nodeCurrent.</returns>
        /// <remarks>
        /// Override this function, to return whatever debug information node class you want to use in your application.
        /// </remarks>
        protected override DebugInformationNodeBase CreateNodeObject(IFLDNode nodeCurrent, DebugInformationNodeBase dINodeParent)
        {
            // Root, TryGetDINode and GetOrCreateDINode cast to this type. Creating another type
            // would make them return null or throw.
            return (DebugInformationNodeBase)new DebugInformationNodeClassicV12_0(this, nodeCurrent, dINodeParent);
        }

        /// <summary>
        /// Creates the DebugInformationTreeClassic for the given tree and wraps it.
        /// </summary>
        /// <param name="debugInformationNet">The Debug Information Net the tree belongs to</param>
        /// <param name="tree">The DOL tree to wrap</param>
        public static DebugInformationTreeClassicV12_0 NewInstance(DebugInformationNetBase debugInformationNet, IFLDTree tree)
        {
            // The constructor is private, so this is the only way to build a tree.
            DebugInformationTreeClassicV12_0 diTree = new DebugInformationTreeClassicV12_0(debugInformationNet, tree);
            // Nodes must be wrapped before the instance is handed out, or the node lookups find
            // nothing.
            diTree.WrapTree();

            return diTree;
        }

        // -------------------------------------------------------------------

        public ProgrammingLanguage GetProgrammingLanguageForDebugInfo()
        {
            // Goes through the shared helper. GetProgrammingLanguageFromNet returns the net's raw
            // value instead.
            return DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(Tree.Net);
        }

        public bool TryGetDINode(IFLDNode node, out DebugInformationNodeClassicV12_0 debugInformationNode)
        {
            DebugInformationNodeBase debugInformationNodeBase = null;

            // The base result is ignored. Success depends only on the cast, so a node of another
            // type also gives false.
            base.TryGetDINode(node, out debugInformationNodeBase);
            debugInformationNode =  debugInformationNodeBase as DebugInformationNodeClassicV12_0;

            return debugInformationNode != null;
        }

        public new DebugInformationNodeClassicV12_0 GetOrCreateDINode(IFLDNode node)
        {
            // A direct cast, so it throws InvalidCastException if the base returns a different
            // node type.
            return (DebugInformationNodeClassicV12_0)base.GetOrCreateDINode(node);
        }

        /// <summary>
        /// Returns false when node or statement is null, or when no debug node exists and creation
        /// was not requested.
        /// </summary>
        public bool AddAwlStatement(IFLDNode node, StatementsVectorType tag, IAwlStatement awlStatement, bool createDINodeIfItDoesNotExist = false)
        {
            bool isAdded = false;

            if (node != null && awlStatement != null)
            {
                DebugInformationNodeClassicV12_0 debugInformationNode = null;
                if (createDINodeIfItDoesNotExist)
                {
                    debugInformationNode = GetOrCreateDINode(node);
                }
                else
                {
                    if (!TryGetDINode(node, out debugInformationNode))
                    {
                        debugInformationNode = null;
                    }
                }
                if (debugInformationNode != null)
                {
                    debugInformationNode.AwlStatements.AddStatement(tag, awlStatement);
                    isAdded = true;
                }
            }
            return isAdded;
        }

        /// <summary>
        /// Follows the same rules as AddAwlStatement, but adds a reference instead of a statement.
        /// </summary>
        public bool AddAwlReference(IFLDNode node, StatementsVectorType type, IReference awlReference, bool createDINodeIfItDoesNotExist = false)
        {
            bool isAdded = false;

            if (node != null && awlReference != null)
            {
                DebugInformationNodeClassicV12_0 debugInformationNode = null;
                if (createDINodeIfItDoesNotExist)
                {
                    debugInformationNode = GetOrCreateDINode(node);
                }
                else
                {
                    if (!TryGetDINode(node, out debugInformationNode))
                    {
                        debugInformationNode = null;
                    }
                }
                if (debugInformationNode != null)
                {
                    debugInformationNode.AwlStatements.AddAwlReference(type, awlReference);
                    isAdded = true;
                }
            }
            return isAdded;
        }

        /// <summary>
        /// Follows the same rules as AddAwlStatement, but gives no result, so a skipped add cannot
        /// be detected.
        /// </summary>
        public void AddFldStatusDI(IFLDNode node, StatementsVectorType type, DebugInformationFLDClassicV12_0 diElement, bool createDINodeIfItDoesNotExist = false)
        {
            if(node != null && diElement != null)
            {
                DebugInformationNodeClassicV12_0 debugInformationNode = null;
                if (createDINodeIfItDoesNotExist)
                {
                    debugInformationNode = GetOrCreateDINode(node);
                }
                else
                {
                    if (!TryGetDINode(node, out debugInformationNode))
                    {
                        debugInformationNode = null;
                    }
                }
                if (debugInformationNode != null)
                {
                    debugInformationNode.AwlStatements.AddFldStatusDI(type, diElement);
                }
            }
        }

        public ProgrammingLanguage GetProgrammingLanguageFromNet()
        {
            return Tree.Net.Language;
        }

        public void SetProgrammingLanguageToNet(ProgrammingLanguage language)
        {
            // Writes straight into the wrapped net, so the change is seen by everything sharing
            // that net.
            Tree.Net.Language = language;
        }
    }
}
