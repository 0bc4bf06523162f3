/*
 * Reads the remaining fields of one module-info entry, relative to 368 × n for entry n. These are
 * two 64-bit values at 272 and 304, a 32-bit value at 336, two 8-bit values at 352 and 353, and
 * 32-bit values at 368 and 384. PurifyResults flattens them into a list of ints.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    internal class ModuleInfoSecondPart : OnlineOperand<IList<int>, int>
    {
        /// <summary>
        /// Same entry spacing as in ModuleInfoFirstPart, so both parts address the same entry for
        /// the same number.
        /// </summary>
        private const uint OffsetOfOneModuleInfo = 368;

        #region Constructors

        public ModuleInfoSecondPart(int blockNumber, ISPS7Connection sps7Connection, uint moduleInfoNumber) : base(sps7Connection)
        {
            var moduleOffset = OffsetOfOneModuleInfo * moduleInfoNumber;

            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 272, OperandWidth.In64));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_DESIGNATION
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 304, OperandWidth.In64));//MODULE_INFO_ARRAY.MODULE_INFO[i].SUBMODULE_DESIGNATION
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 336, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_DESCRIPTOR.PRODUCT_FAMILY
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 352, OperandWidth.In8));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_DESCRIPTOR.MODULE_PROPERTY.OWN_MODULE
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 353, OperandWidth.In8));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_DESCRIPTOR.MODULE_PROPERTY.PLUGGABLE_MODULE 
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 368, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_DESCRIPTOR.MODULE_PROPERTY.INTERFACE_TYPE
            OperandDefinitions.Add(new OperandDefinition(blockNumber, moduleOffset + 384, OperandWidth.In32));//MODULE_INFO_ARRAY.MODULE_INFO[i].MODULE_DESCRIPTOR.MODULE_PROPERTY.CHANNEL_PORT_TYPE
        }

        #endregion Constructors

        protected override IList<int> PurifyResults()
        {
            var result = new List<int>();
            // Each result is converted by its runtime type, and any other boxed type is dropped,
            // so the list can be shorter than the seven definitions.
            foreach (var r in Results)
            {
                if (r is int)
                {
                    result.Add((int)r);
                }

                if (r is uint)
                {
                    // The uint is reinterpreted bit for bit in an unchecked context, e.g.
                    // 0xFFFFFFFF becomes -1.
                    result.Add((int)(uint)r);
                }

                if (r is byte)
                {
                    // A byte becomes a flag: any non-zero value gives 1, zero gives 0.
                    result.Add(((byte)r) != 0 ? 1 : 0);
                }
            }


            return result;
        }
    }
}
