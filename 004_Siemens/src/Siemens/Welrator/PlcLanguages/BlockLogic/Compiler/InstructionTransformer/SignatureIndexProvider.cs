namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    using System;
    using PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <inheritdoc/>
    internal class SignatureIndexProvider : ISignatureIndexProvider
    {
        /// <summary>
        /// Thin adapter exposing the add-info manager's signature and own callee index to callers
        /// of ISignatureIndexProvider.
        /// </summary>
        private readonly IAddInfoManagerInternal m_AddInfoManager;

        /// <summary>
        /// Creates a new <see cref="SignatureIndexProvider"/> instance.
        /// </summary>
        /// <param name="addInfoManager">
        /// The <see cref="IAddInfoManagerInternal"/> instance. Must not be <see langword="null"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="addInfoManager"/> is <see langword="null"/>.
        /// </exception>
        public SignatureIndexProvider(IAddInfoManagerInternal addInfoManager)
        {
            if (addInfoManager is null)
            {
                throw new ArgumentNullException(nameof(addInfoManager));
            }
            m_AddInfoManager = addInfoManager;
        }

        /// <inheritdoc/>
        public int GetSignatureIndex(TypeClass blockType, ushort blockNumber, int classNumber = -1)
        {
            // Returns the manager's result unchanged, including negative values.
            return m_AddInfoManager.GetSignatureIndex(blockType, blockNumber, classNumber);
        }

        /// <inheritdoc/>
        public int GetOwnSignatureIndex()
        {
            // Despite the name, this adds an own callee list entry rather than looking up a
            // signature.
            return m_AddInfoManager.AddOwnCalleeListEntry();
        }
    }
}
