namespace Siemens.Welrator.Safety.Core.SignatureService.CrcSignature {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;
    using IFailsafeConnection = global::Siemens.Welrator.Safety.Interface.IFailsafeConnection;

    /// <summary>
    /// Base calculator to calculate the overall crc for code and data blocks. Subclasses can be
    /// extended to calculate the crc for any BLCK according to its special calculations.
    /// </summary>
    internal abstract class CrcCalculatorBase : ISignatureCalculator {
        /// <summary>
        /// Crc which is calculated.
        /// </summary>
        private uint m_Crc;

        /// <summary>
        /// Gets or sets the length of the buffer that went into the crc calculation.
        /// </summary>
        private int BufferLenCalculatedCrc { get; set; }

        protected IFBlock FBlock { get; private set; }

        /// <summary>
        /// Gets the rid.
        /// </summary>
        /// <value>
        /// The rid.
        /// </value>
        private byte[] Rid {
            // The block id is hashed in big-endian byte order, so the crc does not depend on the
            // byte order of the host machine.
            get {
                byte[] rid = BitConverter.GetBytes(FBlock.Rid);
                if(BitConverter.IsLittleEndian) {
                    Array.Reverse(rid);
                }

                return rid;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        private byte[] Name {
            get {
                // The name is hashed as UTF-8 bytes, so a name with non-ASCII characters adds more
                // bytes than characters to the buffer length.
                return new UTF8Encoding().GetBytes(FBlock.Name);
            }
        }

        /// <summary>
        /// Gets the used in F program.
        /// </summary>
        /// <value>
        /// The used in F program.
        /// </value>
        private byte[] UsedInFProgram {
            get {
                // The flag always adds exactly one byte to the crc, 0x01 when used and 0x00
                // otherwise.
                return FBlock.UsedInFProgram ? new byte[] { 0x01 } : new byte[1];
            }
        }

        /// <summary>
        /// Calculates the crc from the given block (either code or data). This calculator defines a
        /// fixed calculation process which is the same for code and data blocks. It takes the block
        /// type specific called method <see cref="CalculateCrcSpecialParts"/> to calculate the special
        /// parts for the relating type.
        /// </summary>
        /// <param name="block">The block for which the Crc should be calculated - a code or data block</param>
        /// <param name="useCachingIfPossible">optional flag for using/preferring cached data</param>
        /// <returns>calculated Crc (32 bit)</returns>
        public uint Calculate(IFObject block, bool useCachingIfPossible = true) {
            return Calculate(block, null, useCachingIfPossible);
        }

        /// <summary>
        /// The connection argument is not read here. The block is kept in a field until the next
        /// call, so one instance must not run two calculations at the same time.
        /// </summary>
        public uint Calculate(IFObject block, IFailsafeConnection connection, bool useCachingIfPossible = true) {
            if(!(block is IFBlock)) {
                throw new InvalidOperationException("algorithm");
            }

            FBlock = (IFBlock)block;
            BufferLenCalculatedCrc = 0;

            // The block's functional signature is the seed of the crc chain. A different seed
            // gives a different crc for the same bytes.
            this.m_Crc = FBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;

            // compute the crc for the properties which are unique for the f-system-block (either code
            // or data block).
            this.CalculateCrcToken(UsedInFProgram);

            // compute the crc for the special parts according in the implementing crc calculator.
            this.CalculateCrcSpecialParts();

            // compute the crc for the common FobjectProperties which are unique for each fobject.
            this.CalculateCrcToken(Rid);
            // The tokens are chained, so their order is part of the result. Moving any step
            // changes every stored block crc.
            this.CalculateCrcToken(Name);

            // Zero is never returned. A crc that comes out as 0 is stored as 1 instead.
            if(this.m_Crc == 0) {
                this.m_Crc = 1;
            }

            // The crc and the number of bytes that went into it are written back to the block as a
            // side effect of the calculation.
            FBlock.BlockCrc.Crc = this.m_Crc;
            FBlock.BlockCrc.BufferLenForCrcCalculation = BufferLenCalculatedCrc;

            return this.m_Crc;
        }

        /// <summary>
        /// Calculates the crc special parts.
        /// </summary>
        protected abstract void CalculateCrcSpecialParts();

        /// <summary>
        /// Calculates the crc token.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        protected void CalculateCrcToken(byte[] buffer) {
            // calculate crc for the given buffer.
            this.m_Crc = Crc32.Calc(buffer, this.m_Crc);

            // The length keeps adding up across tokens and is reset only at the start of
            // Calculate.
            BufferLenCalculatedCrc += buffer.Length;
        }

        /// <summary>
        /// Example: 0x12345678 becomes the bytes 12 34 56 78 on any host.
        /// </summary>
        protected byte[] GetValueInBigEndian(uint value) {
            byte[] bytes = BitConverter.GetBytes(value);

            if(BitConverter.IsLittleEndian) {
                Array.Reverse(bytes);
            }

            return bytes;
        }
    }
}
