/*
 * Defines a single 32-bit read at offset 16 of the given block over the SPS7 connection and yields
 * the value as an int.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    internal class BgInfoAnzOnlineOperand : OnlineOperand<int, int>
    {
        public BgInfoAnzOnlineOperand(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, 16, OperandWidth.In32));
        }

        protected override int PurifyResults()
        {
            // Falls back to 0 when the read did not yield exactly one result.
            return Results.Count == 1 ? (int)Results[0] : 0;
        }
    }
}
