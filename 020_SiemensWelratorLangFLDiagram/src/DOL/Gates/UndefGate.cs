/*
 * A gate whose only behavior of its own is to hand out the factory's undefined-gate node check
 * when the sanity check runs.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Invalid gate.
    /// </summary>
    internal class UndefGate : Gate
    {
        #region init

        public UndefGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A null factory throws ArgumentNullException before any check is requested; otherwise the
        /// result of GetUndefGateCheck is returned as it is.
        /// </summary>
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            return factory.GetUndefGateCheck();
        }
        #endregion

    }
}
