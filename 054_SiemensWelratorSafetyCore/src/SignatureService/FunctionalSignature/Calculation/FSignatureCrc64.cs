using System;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <inheritdoc cref="IFSignatureCrc"/>
    internal class FSignatureCrc64 : IFSignatureCrc    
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

        #endregion

        #region PrivateCode
        /// <summary>
        /// Shift value for ror.
        /// </summary>
        private const int RorBitCount = 15; 

        /// <summary>
        /// Default value.
        /// </summary>
        private const ulong StartValue = 0x0;

        private const ulong EndValue = 0x0;

        #endregion
        /// <summary>
        /// Set by End and cleared only by Begin; any input or a second End in between throws.
        /// </summary>
        private bool m_CrcClosed;
        protected readonly bool m_CreateContentVisualization;

        public FSignatureCrc64(bool createContentVisualization = false)
        {
            m_CreateContentVisualization = createContentVisualization;
            m_CrcClosed = false;
        }

        protected readonly IFSignatureValue<ulong> m_SignatureValue = new FSignatureValue<ulong>(StartValue);

        protected readonly Lazy<IList<string>> m_ContentVisualization = new Lazy<IList<string>>(() => new List<string>());

        #region FunctionImplementationsCRC

        /// <summary>
        /// Starts the calculation, must been called always before doing anything!
        /// </summary>
        public void CalcFuncSigCRC_Begin()
        {
            m_CrcClosed = false;
            m_SignatureValue.Value = 0;
        }

        /// <summary>
        /// Adds a byte to the calculation.
        /// </summary>
        /// <param name="nextValue">Byte valiue, that must be added to the calculation.</param>
        /// <returns>Calculated CRC, will be the same as by calling 'CalcFuncSigCRC_End'.</returns>
        public IFSignatureValue CalcFuncSigCRC_NextValue(byte nextValue)
        {
            AssertCrcNotClosed();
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
            AssertCrcNotClosed();
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value, IntegralTypeExtension.GetBytes(nextValue), 4);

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
            AssertCrcNotClosed();
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value, nextValue.GetBytes(), 8);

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
            AssertCrcNotClosed();
            var value = nextValue.GetValue<ulong>();
            m_SignatureValue.Value = CalculateCrcFast(m_SignatureValue.Value, IntegralTypeExtension.GetBytes(value), 8);

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add(nextValue.GetValue<ulong>().ToString());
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
            AssertCrcNotClosed();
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
        public virtual IFSignatureValue CalcFuncSigCRC_End(bool enableZeroValues = false)
        {
            AssertCrcNotClosed();
            PerformEndAction(enableZeroValues);
            SetContentVisualization();
            m_CrcClosed = true;
            return m_SignatureValue;
        }
        
        public virtual void PerformEndAction(bool enableZeroValues = false)
        {
            // The 64-bit register is rotated right by 15 bits; as in the 32-bit class, a zero
            // result becomes 1 unless zero values are allowed.
            var value = (m_SignatureValue.Value ^ EndValue).RotateRight(RorBitCount);
            if (!enableZeroValues && value == 0)
            {
                value = 1;
            }

            if (m_CreateContentVisualization)
            {
                m_ContentVisualization.Value.Add("[ROR]");
            }

            // The register is written after the visualization marker, the reverse of the 32-bit
            // class; the result is the same.
            m_SignatureValue.Value = value;   
        }

        public virtual IFSignatureCrc CreateNew()
        {
            return new FSignatureCrc64(m_CreateContentVisualization);
        }
        #endregion

        private void SetContentVisualization()
        {
            if (m_CreateContentVisualization && m_ContentVisualization.IsValueCreated)
            {
                ((IFSignatureContent)m_SignatureValue).ContentVisualization = m_ContentVisualization.Value;
            }
        }

        #region Private Methods

        private void AssertCrcNotClosed()
        {
            if (m_CrcClosed) throw new InvalidOperationException("Crc is closed.");
        }

        /// <summary>
        /// Two 32-bit CRCs run side by side on alternating bytes: even-indexed bytes go to the low
        /// half, odd-indexed bytes to the high half. Eight bytes b0..b7 give low = CRC(b0,b2,b4,b6)
        /// and high = CRC(b1,b3,b5,b7).
        /// </summary>
        private ulong CalculateCrcFast(ulong crc, byte[] buffer, int count)
        {
            uint lowPart = (uint)crc;
            uint highPart = (uint)(crc >> 32);

            for (int i = 0; i < count; i++)
            {
                lowPart = FSignatureCrc32.AddToCrc32(lowPart, buffer[i]);
                // The loop index moves forward a second time inside the body, so an odd count ends
                // after a final low-half byte.
                i++;
                if (i >= count)
                {
                    break;
                }
                highPart = FSignatureCrc32.AddToCrc32(highPart, buffer[i]);
            }

            // The full count is added even when bytes are split between the two halves.
            ByteCount += count;

            return (ulong)highPart << 32 | lowPart;
        }

        #endregion Private Methods
    }
}
