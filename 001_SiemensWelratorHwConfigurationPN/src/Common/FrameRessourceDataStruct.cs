/*
 * Describes a 0x3080 record whose 10-byte header ends with FrameRessourcesCount at offset 8.
 * BlockLength 6 counts the header bytes after BlockType and BlockLength, and each sub-block added
 * later raises it.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Frame Ressource Data Struct 0x3080 DR
    /// </summary>
    internal class FrameRessourceDataStruct : DataRecordStruct
    {
        public FrameRessourceDataStruct()
        {
            Header = new byte[10];
            BlockType = 0x3080;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        /// <summary>
        /// UINT16
        /// </summary>
        public int FrameRessourcesCount
        {
            get { return Transformator.Read16(Header, 8); }
            set { Transformator.Write16(Header, 8, (ushort)value); }
        }
    }
}
