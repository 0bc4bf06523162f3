using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// All Features in this AE5 gate is generic and based
    /// on the FLD/LAD-Information Model. Main algorithm for code/doc generation is the way through
    /// the net. It must not be changed except for GenericFLDGateWireOrBoxGates
    /// </summary>
    internal class PlusOnlyEnGate : EnBoxGate
    {
        /// <summary>
        /// Initializes a new instance of the PlusOnlyEnGate class.
        /// </summary>
        public PlusOnlyEnGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

        /// <summary>
        /// Method for creation a PartAttributes object.
        /// NoOfConnections can't handled here, because inout couldn't cleary specified in EN-Box
        /// </summary>
        /// <param name="net">Parent net</param>
        /// <param name="partUID">UID of the Part</param>
        /// <returns>The freshly created PartAttributes Object</returns>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            // partUID is ignored. Every part gets attributes from the generic template of its net,
            // so the connection count is not fixed here.
            return GetNewGenericTemplatedPartAttributes(net);
        }
    }
}
