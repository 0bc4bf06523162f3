using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CoilGates
{
    /// <summary>
    /// The <see cref="BitfieldCoilGate" /> is derived from the <see cref="NoMidlineCoilGate" />.
    /// The <see cref="BitfieldCoilGate" /> belongs to the Part BitfieldCoilGate.
    /// </summary>
    internal class BitfieldCoilGate : NoMidlineCoilGate
    {
        #region lifetime services

        /// <summary>
        /// Initializes a new instance of the <see cref="BitfieldCoilGate" /> class.
        /// </summary>
        /// <param name="family">The family of the gate.</param>
        /// <param name="type">The type of the gate.</param>
        public BitfieldCoilGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
            // Parts and reference wires are both selectable from this gate, matching the other
            // coil gates.
            this.WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
        }
        #endregion //lifetime services

        #region ICheckGeneratorProvider Members

        /// <summary>
        /// Generates the code which adjust the first son.
        /// </summary>
        /// <param name="nSon">The number of the son.</param>
        /// <param name="son">The first son.</param>
        /// <param name="iSon">the index of the son in the list of sons.</param>
        protected override void AdjustFirstSon(int nSon, ref IFLDNode son, ref int iSon)
        {
            // suppress AdjustFirstSon
        }
        #endregion // ICheckGeneratorProvider Members

    }
}
