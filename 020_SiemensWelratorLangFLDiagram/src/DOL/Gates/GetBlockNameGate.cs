using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// The GET_BLOCK_NAME box: an EN/ENO box whose code comes from the instruction compiler (see
    /// PlusGenerator.GetBlockNameSize); it keeps the node layout of every EN box.
    /// </summary>
    internal class GetBlockNameGate : EnBoxGate
    {
        public GetBlockNameGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) {}
    }
}
