using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using PropagationExpectationType = Siemens.Welrator.Safety.Interface.KnowHow.PropagationExpectationType;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Describes a propagation expectation.
    /// </summary>
    class PropagationExpectation : IPropagationExpectation
    {
        /// <summary>
        /// Expectation type
        /// </summary>
        public PropagationExpectationType ExpectationType { get; set; }

        /// <summary>
        /// Propagation index
        /// </summary>
        public int Index { get; set; }
    }
}
