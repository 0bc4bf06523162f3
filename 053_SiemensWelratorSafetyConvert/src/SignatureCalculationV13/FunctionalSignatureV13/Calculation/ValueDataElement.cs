using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// This class represents a single data value of a calculation
    /// </summary>
    class ValueDataElement : IValueDataElement
    {
        /// <summary>
        /// Value of element
        /// </summary>
        public object Value { get; }
        /// <summary>
        /// Used only for visualization. It never enters the checksum.
        /// </summary>
        public IMemberDescriptionInfo MemberDescriptionInfo { get; }

        private ValueDataElement(object value, IMemberDescriptionInfo memberDescriptionInfo)
        {
            // Value must be string, uint, byte, ulong or ValueDatas, or the checksum calculation
            // throws.
            Value = value;
            MemberDescriptionInfo = memberDescriptionInfo;
        }

        /// <summary>
        /// Creates new instance of single value data
        /// </summary>
        public static IValueDataElement Create(object value, IMemberDescriptionInfo memberDescriptionInfo)
        {
            return new ValueDataElement(value, memberDescriptionInfo);
        }

    }
}
