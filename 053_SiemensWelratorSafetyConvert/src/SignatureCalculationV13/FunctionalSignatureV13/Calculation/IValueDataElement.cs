/*
 * A single collected value held as an untyped object, paired with its member description.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IValueDataElement
    {
        object Value { get; }
        IMemberDescriptionInfo MemberDescriptionInfo { get; }
    }
}
