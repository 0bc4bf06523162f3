/*
 * Pairs each interface data type string with its initial value. Every initial value is FALSE or
 * zero, written as typed literals such as DW#16#0, where 16# gives a hexadecimal base.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// Types of argument / variables / interface RSE blocks.
    /// </summary>
    public static class StringDefsUserBlockInterfaceTypes
    {
        public const string BoolDataTypeString = @"BOOL";

        public const string BoolDataTypeStringInitialValue = @"FALSE";

        public const string DWordDataTypeString = @"DWORD";

        /// <summary>
        /// This name drops the String part that the other initial value constants carry.
        /// </summary>
        public const string DWordDataTypeInitialValue = @"DW#16#0";

        public const string ByteDataTypeString = @"BYTE";

        public const string ByteDataTypeStringInitialValue = @"B#16#0";

        public const string WordDataTypeString = @"WORD";

        public const string WordDataTypeStringInitialValue = @"W#16#0";

        public const string IntDataTypeString = @"INT";

        public const string IntDataTypeStringInitialValue = @"0";
    }
}
