using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the TESTM flag (a byte 0 or 1) and its coded value TESTM_C (an int), in this order.
    /// </summary>
    internal class TestmConsistentOnlineOperands : OnlineOperand<IList<object>, int>
    {
        public TestmConsistentOnlineOperands(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.Testm, OperandWidth.In8));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetGlobalDb.TestmC, OperandWidth.In32));
        }

        protected override IList<object> PurifyResults()
        {
            return Results;
        }
    }
}
