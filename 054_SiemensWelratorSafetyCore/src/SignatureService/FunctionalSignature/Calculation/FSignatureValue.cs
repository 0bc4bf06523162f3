/*
 * Wraps a struct value so it can take part in functional signature calculation. Every write goes
 * through the Value setter, which raises ValueChanged only when the stored value really differs.
 * Add and Xor read both operands through GetValue, which uses the private ConvertTo helper,
 * combine them as uint or ulong and write the result back through the setter. ContentVisualization
 * holds an optional sequence of strings, and any conversion failure is rethrown as
 * FunctionalSignatureCalculationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Class to wrap a value to implement the <see cref="IFSignatureValue"/>
    /// interface.
    /// </summary>
    /// <typeparam name="T">Type of the wrapped value.</typeparam>
    internal class FSignatureValue<T> : IFSignatureValue<T>, IFSignatureValue, IFSignatureContent
        where T : struct
    {
        private T m_Value;

        private IEnumerable<string> m_Content;

        /// <summary>
        /// \brief Initializes a new instance of the <see cref="FSignatureValue{T}" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public FSignatureValue(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Return an instance containing the default value.
        /// </summary>
        public static IFSignatureValue<T> Empty { get; } = new FSignatureValue<T>(default(T));

        /// <inheritdoc/>
        public IFSignatureValue Clone()
        {
            // The copy takes only the value; ValueChanged subscribers and ContentVisualization are
            // not carried over.
            return new FSignatureValue<T>(Value);
        }

        /// <summary>
        /// Occurs when [value changed].
        /// </summary>
        public event EventHandler ValueChanged;

        /// <inheritdoc/>
        public bool HasValue => !Value.Equals(default(T));

        /// <inheritdoc/>
        public T Value
        {
            get => m_Value;

            set
            {
                // Skipping equal writes means, for example, adding a zero summand raises no
                // ValueChanged.
                if (EqualityComparer<T>.Default.Equals(m_Value, value))
                {
                    return;
                }

                m_Value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc/>
        public TOut GetValue<TOut>()
        {
            // A failing conversion surfaces as the wrapped exception, e.g. 3000000000u requested
            // as int overflows in Convert.ChangeType.
            return ConvertTo<T, TOut>(Value);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Value.ToString();
        }

        /// <inheritdoc/>
        public void Add(IFSignatureValue summand)
        {
            // Only uint wrappers can add; any other T, or a null summand, resets the value to
            // default instead.
            if (typeof(T) == typeof(uint) && summand != null)
            {
                var summandValue = GetValue<uint>();
                var summandValue2 = summand.GetValue<uint>();
                // In the default unchecked context uint addition wraps, so 0xFFFFFFFF + 2 yields
                // 1.
                Value = ConvertTo<uint, T>(summandValue + summandValue2);
                return;
            }

            Value = default(T);
        }

        /// <inheritdoc/>
        public void Xor(IFSignatureValue operand)
        {
            // Unlike Add, an unsupported T or a null operand leaves the value untouched.
            if (typeof(T) == typeof(uint) && operand != null)
            {
                var xorValue = GetValue<uint>();
                var argumentValue = operand.GetValue<uint>();
                // For example, 0x0F xor 0xFF stores 0xF0.
                Value = ConvertTo<uint, T>(xorValue ^ argumentValue);
                return;
            }

            if (typeof(T) == typeof(ulong) && operand != null)
            {
                var xorValue = GetValue<ulong>();
                var argumentValue = operand.GetValue<ulong>();
                Value = ConvertTo<ulong, T>(xorValue ^ argumentValue);
            }
        }

        /// <inheritdoc/>
        IEnumerable<string> IFSignatureContent.ContentVisualization
        {
            // An unset sequence reads as empty, so callers never receive null.
            get => m_Content ?? Enumerable.Empty<string>();
            set => m_Content = value;
        }

        private TOut ConvertTo<TIn, TOut>(TIn value)
        {
            try
            {
                var convertToType = typeof(TOut);
                var convertFromType = typeof(TIn);

                // Non-enum value types on both sides pass this check; enums fall through to the
                // exception below.
                if ((convertToType is IConvertible
                    || (convertToType.IsValueType && !convertToType.IsEnum))
                    && (convertFromType is IConvertible
                        || (convertFromType.IsValueType && !convertFromType.IsEnum)))
                {
                    return (TOut)Convert.ChangeType(value, typeof(TOut), CultureInfo.CurrentCulture);
                }

                throw new InvalidOperationException();
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the InvalidOperationException above, is
                // reported with this one message and the original as inner exception.
                throw new FunctionalSignatureCalculationException(
                    $"Cannot convert inner type '{Value.GetType()}' to '{typeof(TOut)}.", ex);
            }
        }
    }
}
