/*
 * Keeps one 64-bit functional signature entry per code block for the compiler. An entry is either
 * a fixed value or one bound to a block functional element and read from its block signature on
 * each access; both kinds are created by the injected factory. Entries are write-once: both
 * SetValueFor overloads ignore null blocks and blocks that already have an entry, so only ResetAll
 * makes room for a new value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class FunctionalSignatureCompilerStorage : IFunctionalSignatureCompilerStorage
    {
        private readonly ICompileSignatureStorageEntityFactory m_StorageFactory;
        /// <summary>
        /// Keyed by block reference, as compared by the dictionary's default equality.
        /// </summary>
        private readonly IDictionary<IFCodeBlock, IFunctionalSignatureStorageValue<ulong>> m_FunctionalSignatures64Bit;
        public FunctionalSignatureCompilerStorage(ICompileSignatureStorageEntityFactory compileSignatureStorageEntityFactory)
        {
            if (compileSignatureStorageEntityFactory == null)
            {
                throw new System.ArgumentNullException("compileSignatureStorageEntityFactory");
            }

            m_StorageFactory = compileSignatureStorageEntityFactory;
            m_FunctionalSignatures64Bit = new Dictionary<IFCodeBlock, IFunctionalSignatureStorageValue<ulong>>();
        }


        public void ResetAll()
        {
            m_FunctionalSignatures64Bit.Clear();
        }

        public bool HasValue(IFCodeBlock codeBlock)
        {
            return m_FunctionalSignatures64Bit.ContainsKey(codeBlock);
        }

        public ulong GetValueFor(IFCodeBlock codeBlock)
        {
            // Throws KeyNotFoundException for a block without an entry; call HasValue first to
            // avoid it.
            return m_FunctionalSignatures64Bit[codeBlock].Value;
        }

        public void SetValueFor(IFCodeBlock codeBlock, ulong value)
        {
            if (codeBlock != null && m_FunctionalSignatures64Bit.ContainsKey(codeBlock) == false)
            {
                m_FunctionalSignatures64Bit.Add(codeBlock, m_StorageFactory.GetAtomicStorageValue(value));
            }
        }

        public void SetValueFor(IFCodeBlock codeBlock, IBlockFunctionalElement value)
        {
            if (codeBlock != null && m_FunctionalSignatures64Bit.ContainsKey(codeBlock) == false)
            {
                m_FunctionalSignatures64Bit.Add(codeBlock, m_StorageFactory.GetStructureStorageValue(value));
            }
        }
    }
}
