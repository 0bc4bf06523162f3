/*
 * Reads the test mode word of the F-global DB through one 32-bit operand definition and returns it
 * as an int.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads and writes the test mode word of the F-global DB.
    /// </summary>
    internal class TestModeOnlineOperand : OnlineOperand<int, int>
    {
        public TestModeOnlineOperand(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.Testmode, OperandWidth.In32));
        }

        protected override int PurifyResults()
        {
            // Results[0] is unboxed straight to int, so the read value has to be a boxed int. Any
            // result count other than one yields 0.
            return Results.Count == 1 ? (int)Results[0] : 0;
        }
    }
}
