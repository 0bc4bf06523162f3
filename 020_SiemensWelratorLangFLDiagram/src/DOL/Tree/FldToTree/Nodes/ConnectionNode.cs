/*
 * Tree node that stands for one FLD connection. It is always given the wire gate type. Assigning
 * Connection stores the connection and, when the connection carries a wire, keys the node by that
 * wire's UId and hands the wire to AddFldPart with true. ToString adds nothing to the base text.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.TreeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.LayoutInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.FldToTree.Nodes
{
    /// <summary>
    /// 连接节点
    /// </summary>
    class ConnectionNode : Node
    {
        #region Member

        /// <summary>
        /// 连接
        /// </summary>
        private IFLDPartConnection m_Con = null;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tree">维护这个Node的Tree对象的引用</param>
        public ConnectionNode(IFLDFldToTree tree)
            : base(tree)
        {
            // Set in the constructor, so every ConnectionNode is a wire gate even before any
            // connection is assigned.
            GateType = GateTypeInternal.Wire;
        }

        #region Property

        /// <summary>
        /// 连接
        /// </summary>
        public IFLDPartConnection Connection
        {
            get
            {
                return m_Con;
            }
            set
            {
                // Null is rejected before m_Con is written, so a failed assignment leaves the
                // previous connection in place.
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }

                m_Con = value;
                
                IFLDWire wire = value.Wire;
                // A connection without a wire is still stored, but WireKey and the node's FLD
                // parts are left as they were.
                if (null != wire)
                {
                    WireKey = wire.UId;
                    this.AddFldPart(wire, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 返回这个节点的GDL字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return base.ToString();
        }
    }
}
