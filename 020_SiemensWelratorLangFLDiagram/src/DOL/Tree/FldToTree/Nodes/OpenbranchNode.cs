/*
 * Tree node for an open branch that follows the same pattern as ConnectionNode. It is a wire gate
 * whose Connection setter stores the connection and, if a wire is attached, takes the wire's UId
 * as WireKey and adds the wire through AddFldPart. Unlike ConnectionNode, it does not override
 * ToString.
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
    /// 开放分支节点
    /// </summary>
    class OpenbranchNode : Node
    {
        #region Member

        /// <summary>
        /// 连接
        /// </summary>
        private IFLDPartConnection m_Con = null;

        #endregion Member

        #region Property

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tree">维护这个Node的Tree对象的引用</param>
        public OpenbranchNode(IFLDFldToTree tree)
            : base(tree)
        {
            // Fixed before any Connection is assigned, so the gate type is wire even when the
            // connection has no wire.
            GateType = GateTypeInternal.Wire;
        }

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
                // Rejecting null first keeps m_Con unchanged when the assignment fails.
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                m_Con = value;

                IFLDWire wire = value.Wire;
                // Without a wire only m_Con changes, so WireKey keeps its earlier value.
                if (null != wire)
                {
                    WireKey = wire.UId;
                    this.AddFldPart(wire, true);
                }
            }
        }
        #endregion
    }
}
