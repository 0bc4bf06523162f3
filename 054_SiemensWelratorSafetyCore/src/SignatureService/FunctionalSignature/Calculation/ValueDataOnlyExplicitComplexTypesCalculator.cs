/*
 * Calculator the block factory uses for the FunctionalSignature64 and CompileSignature groups.
 * Entries that are not multi-instance are always included. A multi-instance entry is kept only if
 * one of its elements holds nested value data containing a relevant entry. Elements that are not
 * IValueDatas count as not explicit.
 */
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class ValueDataOnlyExplicitComplexTypesCalculator : ValueDataCalculator
    {
        /// <summary>
        /// Because the base CalculateSubCrc calls this overload, the filter also applies at every
        /// nested level, not just at the top.
        /// </summary>
        public override void Calculate(Factories.IFSignatureFactory fSignatureFactory, IValueDatas valueDatas,
            ref IFSignatureCrc signatureCrc)
        {
            foreach (var valueData in valueDatas.Data)
            {
                var data = valueData.Item1;
                if (IsRelevant(data))
                {
                    Calculate(fSignatureFactory, data, valueData.Item2, ref signatureCrc);
                }
            }
        }

        private bool IsRelevant(IValueData valueData)
        {
            // For example, a MultiInstance entry whose only element is a UInt32 has no nested data
            // and is skipped. One whose element holds a ValueDatas with a non-multi-instance entry
            // is kept.
            return (valueData.ValueDataType == ValueDataType.MultiInstance && HasAnyExplicitValue(valueData)) ||
                   valueData.ValueDataType != ValueDataType.MultiInstance;
        }

        private bool HasAnyExplicitValue(IValueData valueData)
        {
            return valueData.DataElements.Any(HasAnyExplicitValue);
        }

        private bool HasAnyExplicitValue(IValueDataElement dataElement)
        {
            // This casts to the IValueDatas interface, unlike the base calculator, which casts to
            // the concrete ValueDatas.
            var datas = dataElement.Value as IValueDatas;

            return datas != null && datas.Data.Any(t => IsRelevant(t.Item1));
        }
    }
}
