/*
 * Maps block classes to fixed resource identifiers, and splits a tag address descriptor into bit
 * and byte addresses plus an operand range and width. The two identifier methods share one table:
 * GetClassRIDFromBlockType differs only for OB and otherwise defers to GetBlockTypeObjectRID. The
 * address conversion keeps no state and reads every value from the descriptor by category name.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities
{
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public static class OmsPlusStaticUtilities
    {
        #region Methods

        /// <summary>
        /// For OB this returns a value different from the one GetBlockTypeObjectRID gives for OB.
        /// Every other class, including unlisted ones, gets that method's result, so an unknown
        /// class ends up as 0.
        /// </summary>
        public static uint GetClassRIDFromBlockType(BlockClass blockType)
        {
            if (blockType == BlockClass.OB)
            {
                return 2647;
            }
            else
            {
                return GetBlockTypeObjectRID(blockType);
            }
        }

        public static uint GetBlockTypeObjectRID(BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.OB:
                    return 2610;
                case BlockClass.FunctionBlock:
                    return 2578;
                case BlockClass.Function:
                    return 2579;
                case BlockClass.DataBlock:
                    return 2574;
                case BlockClass.ObjectTypeUnit:
                    return 3933;
                case BlockClass.SystemDataBlock:
                    return 2392;
                case BlockClass.Udt:
                    return 3932;
                case BlockClass.IECMethod:
                    return 3934;
                default:
                    // Block classes not listed above map to 0.
                    return 0;
            }
        }

        /// <summary>
        /// All four outputs are set on every path; a null descriptor returns zero addresses, NotSet
        /// and NoWidth.
        /// </summary>
        public static void TagAddrToIECPLAddr(IAddressDescriptor addr, out int bitAddress, out int byteAddress, out OperandRange range, out OperandWidth width)
        {
            range = OperandRange.NotSet;
            width = OperandWidth.NoWidth;

            bitAddress = byteAddress = 0;
            if (addr == null)
            {
                return;
            }

            // All four values are read as decimal numbers keyed by category name; the switches
            // below translate the range and type codes.
            int rangeType = addr.GetDecimalValueByCategory("OperandRange");
            int operandType = addr.GetDecimalValueByCategory("OperandType");
            byteAddress = addr.GetDecimalValueByCategory("Address");
            bitAddress = addr.GetDecimalValueByCategory("BitAddress");

            switch (operandType)
            {
                case 1: width = OperandWidth.Bit; break;
                case 2: width = OperandWidth.Byte; break;
                case 3: width = OperandWidth.Word; break;
                case 4: width = OperandWidth.Dword; break;
                default: width = OperandWidth.NoWidth; break;
            }

            // This switch runs after the width switch so that Timer and Counter can override the
            // width taken from the operand type code. Codes outside the listed ones, such as 6,
            // leave the range NotSet but keep the width already chosen.
            switch (rangeType)
            {
                case 1: range = OperandRange.Input; break;
                case 2: range = OperandRange.Output; break;
                case 3: range = OperandRange.Marker; break;
                case 4: range = OperandRange.Timer; width = OperandWidth.NoWidth; break; // Timer has no width
                case 5: range = OperandRange.Counter; width = OperandWidth.NoWidth; break; // Counter has no width
                case 7: range = OperandRange.PeripheryByte; break;
                case 8: range = OperandRange.PeripheryWord; break;
                default: range = OperandRange.NotSet; break;
            }
        }

        #endregion
    }
}
