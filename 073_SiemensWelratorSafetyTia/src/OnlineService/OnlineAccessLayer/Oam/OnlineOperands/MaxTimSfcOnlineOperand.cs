/*
 * Defines a single 64-bit read at offset 1696 of the given block and yields the value as a uint.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    internal class MaxTimSfcOnlineOperand : OnlineOperand<uint, int>
    {
        public MaxTimSfcOnlineOperand(int blockNumber, ISPS7Connection sps7Connection)
            : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, 1696, OperandWidth.In64));
        }

        protected override uint PurifyResults()
        {
            // Falls back to 1, not 0, when the read did not yield exactly one result.
            return Results.Count == 1 ? (uint)Results[0] : 1;
        }
    }
}
