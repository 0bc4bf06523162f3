using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Structure which represents an AR block with parameter data.
    /// </summary>
    internal class ARBlockStructWithPrmID : ARBlockStruct
    {
        #region Public Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ARBlockStructWithPrmID()
        {
            // This replaces the 8-byte base header with 16 bytes, so the PrmID fits at offsets
            // 8-15.
            this.header = new byte[16];
            this.BlockLength = 16;
            this.BlockVersion = (1 << 8) + 1; // data structure version V1.1
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Property to get and set the parameter data.
        /// </summary>
        /// <value>Parameter data.</value>
        public byte[] PrmID
        {
            get { return this.header.ReadBuffer(8, 8); }
            // Exactly 8 bytes are written at offset 8.
            set { this.header.WriteBuffer(8, value, 8); }
        }
        #endregion Public Properties
    }
}
