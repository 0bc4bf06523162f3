/*
 * Describes a 0x3105 record that has no data block, only a 10-byte header whose last two bytes
 * hold RecordCount.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Ar-Record Data Record Struct 0x3105 DR
    /// </summary>
    internal class ArRecordDataStruct : DataRecordStruct
    {
        public ArRecordDataStruct()
        {
            // This replaces the 8-byte header the base constructor already filled, so the version
            // and reserved fields must be written again below.
            Header = new byte[10];
            BlockType = 0x3105;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int RecordCount
        {
            get { return Transformator.Read16(Header, 8); }
            set { Transformator.Write16(Header, 8, (ushort)value); }
        }
    }
}
