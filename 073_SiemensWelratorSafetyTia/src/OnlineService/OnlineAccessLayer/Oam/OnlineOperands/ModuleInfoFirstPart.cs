/*
 * Reads the first fifteen 32-bit fields of one entry in a module-info array held in a block and
 * returns them as ints. Entry n starts at 368 × n, and its fields sit 16 apart, from 32 to 256
 * within the entry. PurifyResults merges the results at positions 13 and 14 into one int, so a
 * full read of 15 values yields a list of 14.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    internal class ModuleInfoFirstPart : OnlineOperand<IList<int>, int>
    {
        /// <summary>
        /// Spacing between consecutive entries; ModuleInfoSecondPart uses the same value, so both
        /// parts address the same entry for the same number.
        /// </summary>
        private const uint OffsetOfOneModuleInfo = 368;

        /// <summary>
        /// Position in Results of the low half that is combined with the following result.
        /// </summary>
        private const int ByteOrderPositionInResults = 13;

        #region Constructors

        public ModuleInfoFirstPart(int blockNumber, ISPS7Connection sps7Connection, uint moduleInfoNumber) : base(sps7Connection)
        {
            // For example, moduleInfoNumber 2 gives 736, so the fields below are read at 768
            // through 992.
            var moduleOffset = OffsetOfOneModuleInfo * moduleInfoNumber;

            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 32, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].NIL_0
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 48, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].SUBSLOT_ADDR
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 64, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].NIL_1
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 80, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].POINT_TO_BS_INFO
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 96, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].NIL_2
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 112, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].HW_IDENT
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 128, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].SUBMODULE_IDENT
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 144, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].SUBSLOT_STATE
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 160, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].LOGICAL_SLOT_NO
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 176, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_SLOT_NO
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 192, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].RACK_NO
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 208, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_TYPE
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 224, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_STATE
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 240, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].HW_IDENT_PHY
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 256, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].LOGICAL_MODULE_STATE
        }

        #endregion Constructors

        protected override IList<int> PurifyResults()
        {
            var result = new List<int>();
            for (int i = 0; i < Results.Count; i++)
            {
                // Results must hold position 14 whenever position 13 exists, or Results[i+1] is
                // out of range.
                if (i == ByteOrderPositionInResults)
                {
                    // The next result is shifted into the upper 16 bits and ORed with this one,
                    // e.g. 0x0005 and 0x0002 give 0x00020005.
                    result.Add(((int)Results[i+1]<<16)| (int)Results[i]);
                    // Skips the result that was just merged so it is not added again.
                    i++;
                }
                else
                {
                    result.Add((int)Results[i]);
                }
            }


            return result;
        }
    }
}
