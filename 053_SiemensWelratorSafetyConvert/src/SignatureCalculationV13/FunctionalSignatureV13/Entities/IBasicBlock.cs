/*
 * Enumerable group of elements whose only mutation is AddChildElement.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IBasicBlock<TElem> : IEnumerable<TElem>
    {
        void AddChildElement(TElem child);
    }
}
