using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// NotGate are gates which could be a StarGate or they have only one son. 
    /// They couldn't like BinaryGates be changed but we must only know the families
    /// </summary>
    internal class NotGate : Gate
    {
        /// <summary>
        /// Initializes a new instance of the NotGate class.
        /// </summary>
        public NotGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}

        /// <summary>
        /// Mapping of the index of gate's son to the PlusPinID
        /// </summary>
        /// <param name="sonNumber">The index of the son</param>
        /// <returns>The corresponding PlusPinID</returns>
        public override int GetFamilyPinNumber(int sonNumber)
        {
            // Sons map one to one onto family pins, so son 0 is pin 0 and son 1 is pin 1.
            return sonNumber;
        }

        /// <summary>
        /// This method calculates the position in the orignal FLD/LDR source according
        /// to Wire and its Connections
        /// </summary>
        /// <param name="wire">The wire</param>
        /// <returns>The content parts type of the wire</returns>
        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire wire)
        {
            // The count is checked before Connections[0] is indexed, so a wire without connections
            // returns None instead of throwing. Only the first connection is examined.
            if (wire.AccessHelper.ConnectionCount >= 1 &&
                wire.Connections[0] is IFLDPartConnection &&
                ((IFLDPartConnection)wire.Connections[0]).UId.Name == PinNames.Out)
            {
                return OrigFldContentPartsType.Wire_outOfTheNegation;
            }

            // A first connection that is not a part connection, or belongs to a pin other than
            // Out, is not classed as coming out of the negation.
            return OrigFldContentPartsType.None;
        }

        /// <summary>
        /// This method will test the current gate
        /// </summary>
        /// <param name="current">The current node</param>
        /// <returns></returns>
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage ret = null;
            // This check never passes. Every node handed to it gets error 12, because a negation
            // must appear as an AND-NOT instead.
            ret = new ErrorMessage((string)null, 12, "An Negation Gate can't be a Node.GateType. It would have to be a AND-NOT!");
            return ret;
        }
    }
}
