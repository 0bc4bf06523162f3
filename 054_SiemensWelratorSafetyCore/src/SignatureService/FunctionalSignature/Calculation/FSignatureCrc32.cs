using Siemens.Welrator.Safety.Interface.SignatureService;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// The class is used to calculate the function signature.
    /// </summary>
    internal class FSignatureCrc32 : IFSignatureCrc    
    {
        #region ProtectedData

        /// <summary>
        /// The current value of crc.
        /// </summary>
        public IFSignatureValue CurrentValue
        {
            get
            {
                SetContentVisualization();
                return m_SignatureValue;
            }
        }

        public int ByteCount { get; private set; }

        /// <summary>
        /// The generator polynomial for the lookup table; changing it changes every signature
        /// computed with this class.
        /// </summary>
        private const uint Polynom = 0xF4ACFB13;

        #endregion

        #region PrivateCode

        /// <summary>
        /// Polynom length
        /// </summary>
        private const int PolyOrder = 32;
        /// <summary>
        /// Default value.
        /// </summary>
        private const uint StartValue = 0;

        private const uint EndValue = 0;

        /// <summary>
        /// Shift value for ror
        /// </summary>
        private const byte RorBitCount = 7;

        /// <summary>
        /// Lookuptable
        /// </summary>
        private static readonly uint[] s_CrcTable = GenerateTable();

        #endregion Private

        public FSignatureCrc32(bool createContentVisualization = false)
        {
            m_CreateContentVisualization = createContentVisualization;
        }

        /// <summary>
        /// Start and end values are both 0, so Begin and the final XOR leave the register
        /// unchanged.
        /// </summary>
        protected readonly IFSignatureValue<uint> m_SignatureValue = new FSignatureValue<uint>(StartValue);
        protected readonly bool m_CreateContentVisualization;

        protected readonly System.Lazy<IList<string>> m_ContentVisualization = new System.Lazy<IList<string>>(() => new List<string>());

        #region FunctionImplementationsCRC

        /// <summary>
        /// Starts the calculation, must been called always before doing anything!
        /// </summary>
        public void CalcFuncSigCRC_Begin()
        {
            // Resets only the register value; ByteCount and the content visualization are not
            // reset and go on growing across restarts.
            m_SignatureValue.Value = 0;
        }

        /// <summary>
        /// Adds a byte to the calculation.
        /// </summary>
        /// <param name="nextValue">Byte valiue, that must be added to the calculation.</param>
        /// <returns>Calculated CRC, will be the same as by calling 'CalcFuncSigCRC_End'.</returns>
        public IFSignatureValue CalcFuncSigCRC_NextValue(byte nextValue)
        {
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value, new[] { nextValue }, 1);

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add(nextValue.ToString());
            }
            
            return m_SignatureValue;
        }

        /// <summary>
        /// Adds a word value to the calculation.
        /// </summary>
        /// <param name="nextValue">Word value, that must be added to the calculation.</param>
        /// <returns>Calculated CRC, will be the same as by calling 'CalcFuncSigCRC_End'.</returns>
        public IFSignatureValue CalcFuncSigCRC_NextValue(uint nextValue)
        {
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value,  IntegralTypeExtension.GetBytes(nextValue), 4);

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add(nextValue.ToString());
            }

            return m_SignatureValue;
        }

        /// <summary>
        /// Adds a dword value to the calculation.
        /// </summary>
        /// <param name="nextValue">DWord value, that must be added to the calculation.</param>
        /// <returns>Calculated CRC, will be the same as by calling 'CalcFuncSigCRC_End'.</returns>
        public IFSignatureValue CalcFuncSigCRC_NextValue(ulong nextValue)
        {
            // The low 32 bits are fed first, then the high 32 bits, as two 4-byte words.
            var value = CalculateCrcFast(m_SignatureValue.Value, IntegralTypeExtension.GetBytes((uint)nextValue & uint.MaxValue), 4);
            m_SignatureValue.Value = CalculateCrcFast(value, IntegralTypeExtension.GetBytes((uint)(nextValue >> PolyOrder)), 4);

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add(nextValue.ToString());
            }

            return m_SignatureValue;
        }

        /// <summary>
        /// Adds an IFSignatureValue (uint or ulong) to the calculation.
        /// </summary>
        /// <param name="nextValue">uint or ulong value, that must be added to the calculation. Must be <see cref="IFSignatureValue"/></param>
        /// <returns>Calculated CRC, will be the same as by calling 'CalcFuncSigCRC_End'.</returns>
        public IFSignatureValue CalcFuncSigCRC_NextValue(IFSignatureValue nextValue)
        {
            // Only the uint part of the value is fed, 4 bytes.
            var value = nextValue.GetValue<uint>();
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value, IntegralTypeExtension.GetBytes(value), 4);

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add(nextValue.GetValue<uint>().ToString());
            }

            return m_SignatureValue;
        }

        /// <summary>
        /// Adds a string value to the calculation.
        /// </summary>
        /// <param name="nextValue">String value, that must be added to the calculation.</param>
        /// <returns>Calculated CRC, will be the same as by calling 'CalcFuncSigCRC_End'.</returns>
        public IFSignatureValue CalcFuncSigCRC_NextValue(string nextValue)
        {
            // Strings are fed as UTF-16 little-endian bytes, two per character, so "AB" adds 4
            // bytes; no length prefix is added.
            var bytes = Encoding.Unicode.GetBytes(nextValue);
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value, bytes, bytes.Length);

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add(nextValue);
            }

            return m_SignatureValue;
        }

        /// <summary>
        /// Calculates the end value, that must be the same as 'CalcFuncSigCRC_NextValue'.
        /// </summary>
        /// <returns>Calculated CRC.</returns>
        public IFSignatureValue CalcFuncSigCRC_End(bool enableZeroValues = false)
        {
            PerformEndAction(enableZeroValues);
            SetContentVisualization();
            return m_SignatureValue;
        }

        public virtual IFSignatureCrc CreateNew()
        {
            return new FSignatureCrc32(m_CreateContentVisualization);          
        }
        #endregion

        /// <summary>
        /// Table-driven, MSB-first CRC step: the top byte of the register XOR the input byte
        /// selects the table entry, and the register moves left by 8.
        /// </summary>
        public static uint AddToCrc32(uint crc, byte s)
        {
            return (crc << 8) ^ s_CrcTable[(((int)(crc >> PolyOrder - 8)) & 0xff) ^ s];
        }

        #region Private Methods

        [SuppressMessage("Design", "VSTHRD200:Ggf. Async-Anhang an Methodennamen anhängen", Justification = "Will never used as async.")]
        public virtual void PerformEndAction(bool enableZeroValues = false)
        {
            // The result is rotated right by 7 bits. A zero result becomes 1 unless zero values
            // are allowed, so by default a finished signature is never 0, which the compensation
            // treats as "no signature".
            var value = IntegralTypeExtension.RotateRight(m_SignatureValue.Value ^ EndValue, RorBitCount);
            if (!enableZeroValues && value == 0)
            {
                value = 1;
            }
            m_SignatureValue.Value = value;

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add("[ROR]");
            }
        }

        private void SetContentVisualization()
        {
            // The visualization is attached only if anything was recorded, so nothing is created
            // just to be read.
            if (m_CreateContentVisualization && m_ContentVisualization.IsValueCreated)
            {
                ((IFSignatureContent)m_SignatureValue).ContentVisualization = m_ContentVisualization.Value;
            }
        }

        private uint CalculateCrcFast(uint crc, IList<byte> buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                crc = AddToCrc32(crc, buffer[i]);
            }

            ByteCount += count;

            return crc;
        }
        
        /// <summary>
        /// Generate the lookuptable
        /// </summary>
        /// <returns></returns>
        private static uint[] GenerateTable()
        {
            uint[] result = new uint[256];

            int iterator;
            // Mask for the top bit (bit 31) of the register, used to decide whether to XOR the
            // polynomial after each shift.
            uint high1 = 1u << (PolyOrder - 1);
            for (iterator = 0; iterator < 256; iterator++)
            {
                uint resValue = (uint)iterator;
                resValue <<= PolyOrder - 8;
                for (int shift = 0; shift < 8; shift++)
                {
                    uint high = resValue & high1;
                    resValue <<= 1;
                    if (high > 0)
                    {
                        resValue ^= Polynom;
                    }

                    // This is written on every inner pass, but only the value after the eighth
                    // shift remains.
                    result[iterator] = resValue;
                }
            }

            return result;
        }

        #endregion Private Methods
    }
}
