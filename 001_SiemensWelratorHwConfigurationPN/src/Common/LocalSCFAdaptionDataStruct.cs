/*
 * Describes a 0x3104 record with no data block and a 10-byte header ending in SCFEntrieCount at
 * offset 8. Because Header is replaced after the base constructor ran, version and reserved are
 * set again.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Local SCF Adaption Data Record Struct 0x3104 DR
    /// </summary>
    internal class LocalSCFAdaptionDataStruct : DataRecordStruct
    {
        public LocalSCFAdaptionDataStruct()
        {
            Header = new byte[10];
            BlockType = 0x3104;
            BlockLength = 6;
            BlockVersion = 0x100;
            Reserved = 0;
        }

        public int SCFEntrieCount
        {
            get { return Transformator.Read16(Header, 8); }
            set { Transformator.Write16(Header, 8, (ushort)value); }
        }
    }
}
