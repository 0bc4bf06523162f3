/*
 * Hands out ZI-order views for single nodes of one tree. It builds one ZIOrderFromTree over the
 * tree, net and compile unit on first use, and every per-node facade shares it. One facade is
 * cached for each node, so repeated requests for the same node return the same object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromNodeImpl;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeProvider
{
    internal class ZIOrderFromTreeProvider : IZIOrderFromTreeProvider
    {
        private readonly IFLDTree m_Tree;

        private readonly IFLDNet m_Net;
        private readonly ICompileUnit m_CompileUnit;

        private IFLDZIOrderFromTree m_ZIOrderFromTree;
        private readonly IDictionary<IFLDNode, IFLDZIOrderFromNode> m_NodeToZIOrder = new PEDictionary<IFLDNode, IFLDZIOrderFromNode>();

        public ZIOrderFromTreeProvider(IFLDTree tree, IFLDNet net, ICompileUnit compileUnit)
        {
            #region Exceptions

            if (tree == null)
            {
                throw new ArgumentNullException("tree");
            }
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            #endregion

            m_Tree = tree;
            m_Net = net;
            m_CompileUnit = compileUnit;
        }

        /// <summary>
        /// Created on first access and then reused by every facade.
        /// </summary>
        private IFLDZIOrderFromTree ZIOrderFromTree
        {
            get
            {
                if (m_ZIOrderFromTree == null)
                {
                    m_ZIOrderFromTree = new ZIOrderFromTree(m_Tree, m_Net, m_CompileUnit);
                }
                return m_ZIOrderFromTree;
            }
        }

        public IFLDZIOrderFromNode GetZIOrderForNode(IFLDNode node)
        {
            IFLDZIOrderFromNode result;
            // A node passed for the first time gets a new facade, which is stored for later
            // requests.
            if (!m_NodeToZIOrder.TryGetValue(node, out result))
            {
                result = new ZIOrderFromNodeFacade(node, ZIOrderFromTree);
                m_NodeToZIOrder.Add(node, result);
            }
            return result;
        }
    }
}
