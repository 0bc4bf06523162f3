namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog
{
    /// <summary>
    /// What the OPC tag dialog knows about the PLC data types of tags.
    /// </summary>
    public static class PcOpcTagInfo
    {
        /// <summary>
        /// The value range of a PLC data type (name in upper case); false, with both limits 0, for a
        /// type that has no numeric range.
        /// </summary>
        public static bool GetDataTypeRange(string dataTypeName, out double minimum, out double maximum)
        {
            switch (dataTypeName)
            {
                case "BOOL":
                    minimum = 0; maximum = 1; return true;
                case "BYTE":
                case "USINT":
                case "CHAR":
                    minimum = byte.MinValue; maximum = byte.MaxValue; return true;
                case "SINT":
                    minimum = sbyte.MinValue; maximum = sbyte.MaxValue; return true;
                case "WORD":
                case "UINT":
                case "WCHAR":
                    minimum = ushort.MinValue; maximum = ushort.MaxValue; return true;
                case "INT":
                    minimum = short.MinValue; maximum = short.MaxValue; return true;
                case "DWORD":
                case "UDINT":
                    minimum = uint.MinValue; maximum = uint.MaxValue; return true;
                case "DINT":
                    minimum = int.MinValue; maximum = int.MaxValue; return true;
                case "LWORD":
                case "ULINT":
                    minimum = ulong.MinValue; maximum = ulong.MaxValue; return true;
                case "LINT":
                    minimum = long.MinValue; maximum = long.MaxValue; return true;
                case "REAL":
                    minimum = float.MinValue; maximum = float.MaxValue; return true;
                case "LREAL":
                    minimum = double.MinValue; maximum = double.MaxValue; return true;
                default:
                    minimum = 0; maximum = 0; return false;
            }
        }
    }
}
