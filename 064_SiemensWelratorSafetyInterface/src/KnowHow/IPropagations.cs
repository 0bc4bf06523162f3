/*
 * Enumerable propagation collection that also yields a sequence of propagation expectations.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IPropagations : IEnumerable<IPropagation>
    {
        IEnumerable<IPropagationExpectation> GetPropagationExpectations();
    }
}
