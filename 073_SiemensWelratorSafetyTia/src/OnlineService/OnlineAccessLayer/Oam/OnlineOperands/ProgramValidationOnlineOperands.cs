/*
 * Reads five values of one control IDB in a single request and returns them as they were read. The
 * first two are 16-bit operands, which arrive as int in 0..65535. The last three are 32-bit
 * operands, which arrive as uint. The block number is fixed at construction, so the definitions
 * never change between reads.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the operands of the control IDB that validate the running F-program, in this order: DB_INIT,
    /// DB_INIT_C (ints), MAX_TIM_SFC, F_DIFF and MAX_ZYK (uints).
    /// </summary>
    internal class ProgramValidationOnlineOperands : OnlineOperand<IList<object>, int>
    {
        public ProgramValidationOnlineOperands(int blockNumber, ISPS7Connection sps7Connection) : base(sps7Connection)
        {
            // Order matters: the results come back in the order the operands are added here.
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetCtrl1Idb.DbInit, OperandWidth.In32));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetCtrl1Idb.DbInitC, OperandWidth.In32));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetCtrl1Idb.MaxTimSfc, OperandWidth.In64));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetCtrl1Idb.FDiff, OperandWidth.In64));
            OperandDefinitions.Add(new OperandDefinition(blockNumber, (uint)OffsetCtrl1Idb.MaxZyk, OperandWidth.In64));
        }

        /// <summary>
        /// Returns the Results list itself, not a copy. The next Read clears this same list. An
        /// item the device rejects is skipped, so the list can hold fewer than five values, and
        /// then a position no longer tells which operand it came from.
        /// </summary>
        protected override IList<object> PurifyResults()
        {
            return Results;
        }
    }
}
