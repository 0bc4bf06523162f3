/*
 * One value entry tagged with a ValueDataType kind; its data elements are added one at a time and
 * read back as a sequence.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IValueData
    {
        ValueDataType ValueDataType { get; }
        IEnumerable<IValueDataElement> DataElements { get; }
        void AddDataElement(IValueDataElement dataElement);
    }
}
