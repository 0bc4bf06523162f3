namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Diese Struktur repräsentiert die Daten des DataRecords 0xA06A (RSI_PnIOARCommunicationData,V1.1: PNIO_00881_RSI_ARCommunicationData,V1.1.docx) und wird für die Benutzung in der IO-Datenbeschreibung benötigt.
    /// </summary>
    internal class ArCommunicationDataStructV1_1 : ArCommunicationDataStruct
    {

        public ArCommunicationDataStructV1_1(byte[] inputData):this()
        {
            // The array passed in becomes the backing buffer. Header values come from the
            // parameterless constructor.
            _data = inputData;
        }

          public ArCommunicationDataStructV1_1()
          {
              BlockType = 0x3100;
              // BlockLength is 4 larger than the 56-byte data buffer.
              BlockLength = 60;
              BlockVersion = 0x0101;
              Reserved = 0;
              _data = new byte[56];
          }

        #region CMI

        public int CMIActivityTimeout
        {
            // Two bytes at offset 24. Only the low 16 bits of a written value are kept.
            get { return Transformator.Read16(_data, 24); }
            set { Transformator.Write16(_data, 24, (ushort)value); }
        }

        #endregion

    }
}
