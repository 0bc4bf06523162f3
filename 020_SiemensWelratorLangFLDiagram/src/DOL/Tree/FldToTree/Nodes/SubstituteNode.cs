/*
 * Tree node that stands in for a group of nodes and holds them as one flat list. Setting
 * SubstituteList copies the given nodes into a new list, replacing each SubstituteNode by the
 * nodes it holds. It then takes WireKey from the first entry, read as a ConnectionNode. IsInclude
 * and GetConnection read that list, so the setter must run before either is called, and Size
 * reports -1 until it has.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.TreeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.LayoutInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree.Nodes
{

    class SubstituteNode : Node
    {
        /// <summary>
        /// 这个节点表示的节点列表
        /// </summary>
        private IList<IFLDNode> m_SubstituteList = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tree">维护这个Node的Tree对象的引用</param>
        public SubstituteNode(IFLDFldToTree tree)
            : base(tree)
        {
            GateType = GateTypeInternal.Wire;
        }


        #region Property
        /// <summary>
        /// 获得或设置此替代节点拥有的Node列表
        /// </summary>
        public IList<IFLDNode> SubstituteList
        {
            get
            {
                return m_SubstituteList;
            }
            set
            {
                // A fresh list is built on every set, so later changes to the caller's list do not
                // reach this node.
                m_SubstituteList = new List<IFLDNode>();
                foreach (IFLDNode node in value)
                {
                    // Nested substitutes are expanded one level, because their own lists were
                    // already flattened by this same setter. For example, [A, S(B, C), D] becomes
                    // [A, B, C, D].
                    if (node is SubstituteNode)
                    {
                        foreach (IFLDNode inode in ((SubstituteNode)node).SubstituteList)
                        {
                            m_SubstituteList.Add(inode);
                        }
                    }
                    else
                    {
                        m_SubstituteList.Add(node);
                    }
                }
                // WireKey comes from the first node after flattening: for [S(B, C), D] that is B's
                // WireKey.
                WireKey = (m_SubstituteList[0] as ConnectionNode).WireKey;
            }
        }

        /// <summary>
        /// 获得此替代节点拥有的连接对象的列表的大小
        /// </summary>
        public int Size
        {
            get
            {
                if (null != m_SubstituteList)
                {
                    return m_SubstituteList.Count;
                }
                else
                {
                    // -1 means SubstituteList was never set.
                    return -1;
                }
            }
        }
        #endregion

        /// <summary>
        /// 在替代列表中查找给定连接
        /// </summary>
        /// <param name="con">要查找的连接</param>
        /// <returns>找到则返回true，否则返回false</returns>
        public bool IsInclude(IFLDPartConnection con)
        {
            // Each entry's Connection is compared with Equals, and the loop returns at the first
            // match, so the result depends on IFLDPartConnection's equality.
            foreach (IFLDNode n in m_SubstituteList)
            {
                if ((n as ConnectionNode).Connection.Equals(con))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 返回这个节点的GDL字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// 获取列表中第一个连接节点
        /// </summary>
        /// <returns></returns>
        public IFLDPartConnection GetConnection()
        {
            // Only the first entry is consulted. A nested substitute is followed recursively to
            // its own first entry, and null comes back when the first entry is neither kind.
            if (m_SubstituteList[0] is ConnectionNode)
            {
                return (m_SubstituteList[0] as ConnectionNode).Connection;
            }
            else if (m_SubstituteList[0] is SubstituteNode)
            {
                return (m_SubstituteList[0] as SubstituteNode).GetConnection();
            }
            return null;
        }
    }
}
