/*
 * Holds a signature value of type T. The value is either fixed at construction or, when not
 * atomic, read from the block functional element's block signature on every access to Value.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class FunctionalSignatureStorageValue<T> : IFunctionalSignatureStorageValue<T>
    {
        private readonly bool m_IsAtomicValue;

        private readonly IBlockFunctionalElement m_BlockFunctionalElement;
        private readonly T m_AtomicValue;

        public FunctionalSignatureStorageValue(bool isAtomic, T atomicValue, IBlockFunctionalElement blockFunctionalElement)
        {
            m_IsAtomicValue = isAtomic;
            m_BlockFunctionalElement = blockFunctionalElement;
            m_AtomicValue = atomicValue;
        }

        public T Value
        {
            get
            {
                if (m_IsAtomicValue) { return m_AtomicValue; }

                // For a non-atomic value the element must be non-null, because it is dereferenced
                // on each read.
                return m_BlockFunctionalElement.BlockSignature.GetValue<T>();
            }
        }
    }
}
