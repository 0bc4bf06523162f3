/*
 * Describes a 0x3101 record with no data block and a 10-byte header that carries APICount at
 * offset 8. Further content is appended through the base AddSubBlock, which grows BlockLength.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Expected Submodule Data Record Struct 0x3101 DR
    /// </summary>
    internal class ExpectedSubmoduleDataStruct : DataRecordStruct
    {
        public ExpectedSubmoduleDataStruct()
        {
            Header = new byte[10];
            BlockType = 0x3101;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int APICount
        {
            get { return Transformator.Read16(Header, 8); }
            set { Transformator.Write16(Header, 8, (ushort)value); }
        }
    }
}
