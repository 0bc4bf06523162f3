using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This structure represents an AR block structure which contains 
    /// IO data configuration.
    /// </summary>
    internal class ARIoConfigDataTable : ARBlockStruct
    {
        #region private fields
        private readonly byte[] data;
        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ARIoConfigDataTable()
        {
            // 24 bytes, of which offsets 16-23 have no property and stay zero.
            this.data = new byte[24];
            this.BlockLength += this.data.Length;
        }

        /// <summary>
        /// Max length of input data.
        /// </summary>
        public int MaxInputLength
        {
            get
            {
                // Offsets are measured in this.data, which comes after the 8-byte header in
                // ToByteArray.
                return Transformator.Read16(this.data, 0);
            }
            set
            {
                Transformator.Write16(this.data, 0, value);
            }
        }

        /// <summary>
        /// Max length of output data.
        /// </summary>
        public int MaxOutputLength
        {
            get
            {
                return Transformator.Read16(this.data, 2);
            }
            set
            {
                Transformator.Write16(this.data, 2, value);
            }
        }

        /// <summary>
        /// Max length of data.
        /// </summary>
        public int MaxDataLength
        {
            get
            {
                return Transformator.Read16(this.data, 4);
            }
            set
            {
                Transformator.Write16(this.data, 4, value);
            }
        }

        /// <summary>
        /// Number of AR.
        /// </summary>
        public int NumberOfAR
        {
            get
            {
                return Transformator.Read16(this.data, 6);
            }
            set
            {
                Transformator.Write16(this.data, 6, value);
            }
        }

        /// <summary>
        /// Number of multiple input CR.
        /// </summary>
        public int NumberOfAdditionalInputCR
        {
            get
            {
                return Transformator.Read16(this.data, 8);
            }
            set
            {
                Transformator.Write16(this.data, 8, value);
            }
        }

        /// <summary>
        /// Number of multiple output CR.
        /// </summary>
        public int NumberOfAdditionalOutputCR
        {
            get
            {
                return Transformator.Read16(this.data, 10);
            }
            set
            {
                Transformator.Write16(this.data, 10, value);
            }
        }

        /// <summary>
        /// Number of multiple provider CR.
        /// </summary>
        public int NumberOfAdditionalMulticastProviderCR
        {
            get
            {
                return Transformator.Read16(this.data, 12);
            }
            set
            {
                Transformator.Write16(this.data, 12, value);
            }
        }

        /// <summary>
        /// Number of multiple consumer CR.
        /// </summary>
        public int NumberOfMulticastConsumerCR
        {
            get
            {
                return Transformator.Read16(this.data, 14);
            }
            set
            {
                Transformator.Write16(this.data, 14, value);
            }
        }

        /// <summary>
        /// BlockLength is increased by the 24 data bytes in the constructor, so the header length
        /// covers them.
        /// </summary>
        public override byte[] ToByteArray
        {
            get
            {
                System.Collections.Generic.List<byte> result = new System.Collections.Generic.List<byte>();
                result.AddRange(this.header);
                result.AddRange(this.data);
                foreach (byte[] subBlock in this.listSubBlocks)
                {
                    result.AddRange(subBlock);
                }
                return result.ToArray();
            }
        }
    }
}
