using System;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Calculates ValueData only on explicit values.<br/>
    /// Values that are identical to their default value are ignored.
    /// </summary>
    class ValueDataOnlyExplicitComplexTypesCalculator : ValueDataCalculator
    {
        /// <inheritdoc />
        public override void Calculate(IFSignatureFactory fSignatureFactory, IValueDatas valueDatas, ref IFSignatureCrc signatureCrc)
        {
            // Unlike the base method, this override does not check valueDatas for null, so a null
            // throws NullReferenceException.
            foreach (Tuple<IValueData, IMemberDescriptionInfo> valueData in valueDatas.Data)
            {
                IValueData value = valueData.Item1;
                if (!IsRelevant(value))
                {
                    continue;
                }

                Calculate(fSignatureFactory, value, valueData.Item2, ref signatureCrc);
            }
        }

        /// <summary>
        /// ValueData is relevant for fCRC calculation if at least one explicit value exists and this value is inside
        /// the complex type (multiinstance).<br/>
        /// Common values of the complex type do not lead to a change of the fCRC.
        /// </summary>
        private bool IsRelevant(IValueData valueData)
        {
            // Non-multi-instance data always counts. Multi-instance data counts only if some
            // nested entry is relevant.
            return (valueData.ValueDataType == ValueDataType.MultiInstance && HasAnyExplicitValue(valueData))
                || (valueData.ValueDataType != ValueDataType.MultiInstance);
        }

        private bool HasAnyExplicitValue(IValueData valueData)
        {
            return valueData.DataElements.Any(HasAnyExplicitValue);
        }

        private bool HasAnyExplicitValue(IValueDataElement dataElement)
        {
            // Plain values are never treated as explicit here. Only nested ValueDatas are checked,
            // recursively.
            var valueDatas = dataElement.Value as IValueDatas;
            if (valueDatas != null)
            {
                return valueDatas.Data.Any(t => IsRelevant(t.Item1));
            }

            return false;
        }
    }
}
