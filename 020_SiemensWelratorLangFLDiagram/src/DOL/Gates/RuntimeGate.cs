using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// All Features in this class is generic and based
    /// on the FLD/LAD-Information Model. Main algorithm for code/doc generation is the way through
    /// the net. It must not be changed except for GenericFLDGateWireOrBoxGates
    /// </summary>
    internal class RuntimeGate : EnBoxGate
    {
        /// <summary>
        /// Initializes a new instance of the RuntimeGate class.
        /// </summary>
        public RuntimeGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

        /// <summary>
        /// Returns the number of nodes which point to sons
        /// </summary>
        /// <param name="partAttributes">The part attributes</param>
        /// <returns>Always 3</returns>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            // The count is fixed at 3 and does not depend on partAttributes.
            return 3;
        }
    }
}
