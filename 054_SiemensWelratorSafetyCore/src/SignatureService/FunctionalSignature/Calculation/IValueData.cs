/*
 * Typed group of value data elements, to which further elements can be appended.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IValueData
    {
        ValueDataType ValueDataType { get; }
        IEnumerable<IValueDataElement> DataElements { get; }

        void AddDataElement(IValueDataElement dataElement);
    }
}
