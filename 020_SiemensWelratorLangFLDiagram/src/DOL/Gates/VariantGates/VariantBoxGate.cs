/*
 * A box gate built on EnBoxGate whose single override creates generic templated part attributes
 * from the net.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.VariantGates
{
    /// <summary>
    /// Generic box gate.
    /// </summary>
    internal class VariantBoxGate : EnBoxGate
    {
        #region init

        public VariantBoxGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The part UID has no effect on the attributes returned; only the net is passed to the
        /// generic template.
        /// </summary>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }

        #endregion

    }//class
}//namespace
