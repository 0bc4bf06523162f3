/*
 * Describes a 0x3103 record with a 10-byte header ending in MIOCRCount at offset 8. The count is a
 * stored value and is not derived from the sub-blocks added.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// MIOCR Data Record Struct 0x3103 DR
    /// </summary>
    internal class MIOCRDataStruct : DataRecordStruct
    {
        public MIOCRDataStruct()
        {
            Header = new byte[10];
            BlockType = 0x3103;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int MIOCRCount
        {
            get { return Transformator.Read16(Header, 8); }
            set { Transformator.Write16(Header, 8, (ushort)value); }
        }
    }
}
