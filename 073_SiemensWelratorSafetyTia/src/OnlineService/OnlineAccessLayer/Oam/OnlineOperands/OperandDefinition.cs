using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// One operand of an online operand: the block it stands in, its bit offset there and its width.
    /// </summary>
    public class OperandDefinition
    {
        public OperandDefinition(int blockNumber, uint bitOffset, OperandWidth width)
        {
            BlockNumber = blockNumber;
            BitOffset = bitOffset;
            Width = width;
        }

        public int BlockNumber { get; }

        public uint BitOffset { get; }

        public OperandWidth Width { get; }
    }
}
