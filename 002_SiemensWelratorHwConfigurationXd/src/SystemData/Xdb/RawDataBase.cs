using System.IO;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    internal abstract class RawDataBase : IRawData
    {
        //abstarct methods
        public abstract byte[] Serialize();

        //ctor
        public RawDataBase()
        {
        }
        /// <summary>
        /// Writes the data to the stream provided
        /// </summary>
        /// <param name="bw">Binarywriter object to write data to</param>
        public void DumpData(System.IO.BinaryWriter bw)
        {
            // Serialize must not return null; BinaryWriter.Write(byte[]) throws
            // ArgumentNullException for null.
            byte[] data = Serialize();
            bw.Write(data);
        }
    }
}
