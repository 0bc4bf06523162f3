using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the TESTM flag (a BOOL) of the F-global DB.
    /// </summary>
    internal class TestmOnlineOperand : OnlineOperand<bool, int>
    {
        public TestmOnlineOperand(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.Testm, OperandWidth.In8));
        }

        protected override bool PurifyResults()
        {
            // A missing value counts as no test mode.
            return Results.Count == 1 && (byte)Results[0] != 0;
        }
    }
}
