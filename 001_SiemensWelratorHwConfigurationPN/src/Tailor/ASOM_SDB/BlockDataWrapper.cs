using System;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

using System.Runtime.InteropServices;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB
{
    /// <summary>
    /// Fixed-size array of values addressed by enum members. T must be an enum whose values run
    /// from 0 to the size minus one; values above 255 make Convert.ToByte throw.
    /// </summary>
    public class BlockDataWrapper<T, U>
        where T : struct
        where U : struct
    {
        #region Member
        /// <summary>
        /// The data of the block
        /// </summary>
        private U[] m_Data;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BlockDataWrapper"/> class.
        /// </summary>
        /// <param name="nr">The nr.</param>
        public BlockDataWrapper(Int32 nr)
        {
            if (!typeof(T).IsEnum)
            {
                throw new NotSupportedException("Type T is not enum");
            }
            if (!typeof(U).IsValueType)
            {
                throw new NotSupportedException("Type U is not ValueType");
            }

            this.m_Data = new U[nr];
            // Length in bytes of the marshalled element type; for ushort, 7 elements give 14.
            BlockLength = nr * Marshal.SizeOf(typeof(U));
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the block element.
        /// </summary>
        /// <param name="portMasterTailorDataElement">The port master tailor data element.</param>
        /// <returns>The block element.</returns>
        public U GetBlockElement(T portMasterTailorDataElement)
        {
            // The enum goes through Convert.ToByte, so a value outside 0..255 throws
            // OverflowException and one past the array size throws IndexOutOfRangeException.
            return this.m_Data[(Int32)System.Convert.ToByte(portMasterTailorDataElement)];
        }

        /// <summary>
        /// Sets the block element.
        /// </summary>
        /// <param name="portMasterTailorDataElement">The port master tailor data element.</param>
        /// <param name="valueToSet">The value to set.</param>
        public void SetBlockElement(T portMasterTailorDataElement, U valueToSet)
        {
            this.m_Data[(Int32)System.Convert.ToByte(portMasterTailorDataElement)] = valueToSet;
        }

        /// <summary>
        /// Converts to bytearray.
        /// </summary>
        /// <returns>The given BlockData as a bytearray</returns>
        public byte[] ToByteArray()
        {
            return GetByteArray(m_Data);
        }

        /// <summary>
        /// Gets the byte array.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns>The given array of T as a bytearray</returns>
        private byte[] GetByteArray(U[] array)
        {
            byte[] result = null;
            // An array of size zero returns null, not an empty array, and callers check for that.
            if (array.Length > 0)
            {
                // Only ushort can be serialised; any other element type throws, so the bool
                // wrappers may be used for bit flags only and never turned into bytes.
                if (array[0].GetType().IsInstanceOfType(System.Convert.ToUInt16(0)))
                {
                    // Two bytes per element, high byte first (big-endian); 0x1234 becomes 0x12,
                    // 0x34.
                    result = new byte[array.Length << 1];
                    int m_i = 0;
                    foreach (U o in array)
                    {
                        UInt16 temp = System.Convert.ToUInt16(o); //umformen in ushort
                        result[m_i++] = (byte)((temp & 0xFF00) >> 8);
                        result[m_i++] = (byte)(temp & 0xFF);
                    }
                }
                else
                {
                    throw new System.NotSupportedException("Type U can only be ushort!");
                }
            }
            return result;
        }
        #endregion

        #region Property
        /// <summary>
        /// Gets or sets the length of the block.
        /// </summary>
        /// <value>The length of the block.</value>
        public int BlockLength { get; set; }
        #endregion

    }
}
