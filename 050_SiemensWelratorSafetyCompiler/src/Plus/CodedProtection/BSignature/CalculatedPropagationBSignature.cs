/*
 * Lets a calculated B-signature act as a propagation expectation: the expectation value is the
 * inherited B-signature value, and the expectation index comes from the descriptor passed at
 * construction.
 */
using System.Threading.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class CalculatedPropagationBSignature : CalculatedBSignature, IPropagationExpectationSignature
    {
        /// <summary>
        /// Kept as the propagation descriptor type so ExpectationIndex can be read; the same object
        /// is also passed to the base constructor.
        /// </summary>
        private readonly ICalculatedPropagationSignatureDescriptor m_Descriptor;

        public CalculatedPropagationBSignature(ICalculatedPropagationSignatureDescriptor descriptor,
            Task<int> signatureValue)
            : base(descriptor, signatureValue)
        {
            m_Descriptor = descriptor;
        }

        public int ExpectationValue
        {
            get { return BSignatureValue; }
        }

        public int ExpectationIndex
        {
            get { return m_Descriptor.ExpectationIndex; }
        }
    }
}
