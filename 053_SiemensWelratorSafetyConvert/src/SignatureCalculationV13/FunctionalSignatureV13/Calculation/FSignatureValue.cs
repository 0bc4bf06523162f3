/*
 * Wraps a single mutable struct value used as a signature. It converts that value to other numeric
 * types through System.Convert.ChangeType and combines it in place with another signature value
 * through Add and Xor. The default value of T counts as no value, so HasValue is false for zero.
 * Conversion failures of any kind surface as FunctionalSignatureCalculationException.
 */
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary> Implementation of SignatureValue </summary>
    internal class FSignatureValue<T> : IFSignatureValue<T> where T : struct
    {
        #region public static members

        /// <summary>
        /// Empty static value
        /// </summary>
        public static IFSignatureValue<T> Empty { get; } = new FSignatureValue<T>(new T());
        #endregion

        #region properties
        public bool HasValue
        {
            get
            {
                return !this.m_Value.Equals(new T());
            }
        }
        #endregion

        /// <summary> Constructor </summary>
        public FSignatureValue(T value)
        {
            this.m_Value = value;
        }

        #region IFSignatureValue<T> Members

        public T GetValue()
        {
            return this.m_Value;
        }

        public void SetValue(T value)
        {
            this.m_Value = value;
        }

        public TOut GetValue<TOut>()
        {
            return this.ConvertTo<T, TOut>(this.m_Value);
        }

        #endregion

        #region Method Overloads

        public override string ToString()
        {
            return m_Value.ToString();
        }

        #endregion


        #region IFSignatureValue Members

        /// <summary>
        /// Add works only when T is uint: both operands are converted to uint and the sum is stored
        /// back. For any other T the value is reset to default(T), which makes HasValue false.
        /// </summary>
        public void Add(IFSignatureValue summand)
        {
            if (typeof(T) == typeof(UInt32)) // Check the type
            {
                UInt32 targetVal = this.GetValue<UInt32>();
                UInt32 sourceVal = summand.GetValue<UInt32>();
                this.SetValue(this.ConvertTo<UInt32, T>(targetVal + sourceVal));
            }
            else
            {
                // Set an invalid value, if we have no Interger!
                this.SetValue(new T());
            }
        }

        /// <summary>
        /// Xor handles uint and ulong, and for any other T the value is left unchanged. The operand
        /// is first converted to the type of T, so an operand too large for uint fails that
        /// conversion.
        /// </summary>
        public void Xor(IFSignatureValue operand)
        {
            if (typeof(T) == typeof(UInt32))
            {
                var leftVal = this.GetValue<UInt32>();
                var rightVal = operand.GetValue<UInt32>();
                this.SetValue(this.ConvertTo<UInt32, T>(leftVal ^ rightVal));
            }
            else if (typeof(T) == typeof(UInt64))
            {
                var leftVal = this.GetValue<UInt64>();
                var rightVal = operand.GetValue<UInt64>();
                this.SetValue(this.ConvertTo<UInt64, T>(leftVal ^ rightVal));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Non-enum value types pass the check and go to ChangeType; a failed check raises
        /// InvalidOperationException. That exception, like any ChangeType error such as
        /// OverflowException, is wrapped in FunctionalSignatureCalculationException. For example,
        /// uint 5 converts to ulong 5, while ulong 0x100000000 overflows when converted to uint.
        /// </summary>
        private TOut ConvertTo<TIn, TOut>(TIn value)
        {
            try
            {
                var targetType = typeof(TOut);
                var sourceType = typeof(TIn);
                if (((object)targetType is IConvertible || (targetType.IsValueType && !targetType.IsEnum)) &&
                    ((object)sourceType is IConvertible || (sourceType.IsValueType && !sourceType.IsEnum)))
                {
                    return (TOut)System.Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            catch (Exception ex)
            {
                throw new FunctionalSignatureCalculationException(string.Format("Cannot convert inner type '{0}' to '{1}.", this.m_Value.GetType(), typeof(TOut)), ex);
            }
        }
        #endregion


        private T m_Value;
    }
}
