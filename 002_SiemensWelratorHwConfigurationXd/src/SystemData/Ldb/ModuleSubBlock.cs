using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
    /// <summary>
    /// A sub block of a module in the LDB system data: where the module's inputs and outputs begin in the slave's
    /// process image (the running totals of the lengths up to and including the module), two bytes each.
    /// </summary>
    public class ModuleSubBlock
    {
        private readonly byte[] m_Buffer = new byte[4];

        /// <summary>Where the module's inputs begin.</summary>
        public UInt16 InBegin { get; set; }

        /// <summary>Where the module's outputs begin.</summary>
        public UInt16 OutBegin { get; set; }

        /// <summary>The length of the serialized block in bytes.</summary>
        public int SizeOf
        {
            get { return m_Buffer.Length; }
        }

        /// <summary>The block: the input begin, then the output begin.</summary>
        public byte[] Serialize()
        {
            byte[] bytes = BitConverter.GetBytes(InBegin);
            Array.Copy(bytes, 0, m_Buffer, 0, bytes.Length);
            bytes = BitConverter.GetBytes(OutBegin);
            Array.Copy(bytes, 0, m_Buffer, 2, bytes.Length);
            return m_Buffer;
        }
    }
}
