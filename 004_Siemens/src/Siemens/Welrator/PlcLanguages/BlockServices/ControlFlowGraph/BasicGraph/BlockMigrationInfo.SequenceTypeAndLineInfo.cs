using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
    internal partial class BlockMigrationInfo
    {
        /// <summary>
        /// The optional passes of the line infos' second phase, as bits of its fill mode.
        /// </summary>
        [Flags]
        internal enum SequenceType : byte
        {
            Open_DBs = 0x01,
            Partial_db_access = 0x02,
            Usercall = 0x04,
        }

        /// <summary>
        /// The fill modes of the line infos' second phase, as the program migration info names them.
        /// </summary>
        internal static class LineInfo
        {
            internal static class OtLabelPart
            {
                /// <summary>Every optional pass: open DBs, partial DB accesses and user calls.</summary>
                internal const byte All = (byte)(SequenceType.Open_DBs | SequenceType.Partial_db_access | SequenceType.Usercall);
            }
        }

        /// <summary>
        /// The index of each compile unit of the block, by the unit's RefID.
        /// </summary>
        private static void CompileUnitsRefId2Number(IBlock block, out Dictionary<int, int> refId2CompileUnitNr)
        {
            refId2CompileUnitNr = new Dictionary<int, int>();
            ICompileUnitCollection compileUnits = block.CompileUnits;
            for (int i = 0; i < compileUnits.Count; i++)
            {
                refId2CompileUnitNr[compileUnits[i].RefID] = i;
            }
        }
    }
}
