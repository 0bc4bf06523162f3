/*
 * A single collected value, held as an untyped object, together with its member description.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IValueDataElement
    {
        object Value { get; }
        IMemberDescriptionInfo MemberDescriptionInfo { get; }
    }
}
