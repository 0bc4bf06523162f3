using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.CommonUtilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// This base class provides functionality to process idents of type IIdent.
    /// </summary>
    /// <typeparam name="T">The ident type to process.</typeparam>
    internal abstract class CompilerSelectorIdentBase<T> : ICompilerSelectorIdent
        where T : class, IIdent
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        /// <summary>
        /// Caches the block extension per ident between HasCompilerSelector and
        /// GetCompilerSelector; only successful lookups are stored, so a failed lookup is retried
        /// on the next call.
        /// </summary>
        private readonly Dictionary<IIdent, IFBlockExtension> m_BlockExtensions;

        protected CompilerSelectorIdentBase(IFailsafeObjectFactory failsafeObjectFactory, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            FailsafeObjectFactory = failsafeObjectFactory;
            m_BlockExtensions = new Dictionary<IIdent, IFBlockExtension>();
        }

        public bool HandlesIdent(IIdent ident)
        {
            if (ident is null)
                throw new ArgumentNullException(nameof(ident));
            return ident is T;
        }

        /// <summary>
        /// Checks whether the given ident has a compiler selector or not.
        /// </summary>
        /// <param name="ident">ident</param>
        /// <returns>ClassifierResult</returns>
        public ClassifierResult HasCompilerSelector(IIdent ident)
        {
            if (ident is null)
                throw new ArgumentNullException(nameof(ident));

            // Callers must route only idents of type T here; a mismatch is a programming error and
            // throws instead of returning a result.
            if (!HandlesIdent(ident))
                throw new FailsafeException($"{GetType().FullName} does not handle ident of type {ident.GetType().FullName}");

            var blockExtensionAvailable = TryGetBlockExtensionFor((T)ident, out var fBlockExtension);
            return blockExtensionAvailable ? ClassifierResult.PropertyAvailable : ClassifierResult.NotAvailable;
        }

        public string GetCompilerSelector(IIdent ident)
        {
            if (ident is null)
                throw new ArgumentNullException(nameof(ident));

            if (!HandlesIdent(ident))
                throw new FailsafeException($"{GetType().FullName} does not handle ident of type {ident.GetType().FullName}");

            var blockExtensionAvailable = TryGetBlockExtensionFor((T)ident, out var fBlockExtension);
            if (!blockExtensionAvailable)
                throw new FailsafeException($"{GetType().FullName} has no compiler selector {ident.GetType().FullName}");

            // The cache entry is dropped once the selector is handed out, so repeated pairs of
            // Has/Get calls for the same ident reach the block again and do not keep idents alive.
            m_BlockExtensions.Remove(ident);
            return m_LibraryKnowHowPlus.DetermineCompilerSelector(fBlockExtension);
        }

        /// <summary>
        /// This method tries to get the block extension of the code block
        /// referenced by the ident object.
        /// </summary>
        /// <param name="ident">The ident of type T</param>
        /// <param name="fBlockExtension">The block extension of the referenced code block</param>
        /// <returns>True if the block extension could be determined otherwise false.</returns>
        private bool TryGetBlockExtensionFor(T ident, out IFBlockExtension fBlockExtension)
        {
            fBlockExtension = null;

            // The extension is read only when the ident is not yet cached; the code block is
            // looked up again only after its entry has been removed.
            if (!m_BlockExtensions.ContainsKey(ident))
            {
                var blockAvailable = TryGetCodeBlockCoreObjectOf(ident, out var codeBlock);
                if (!blockAvailable)
                    return false;

                m_BlockExtensions.Add(ident, codeBlock.FBlockExtension);
            }

            fBlockExtension = m_BlockExtensions[ident];
            return true;
        }

        /// <summary>
        /// This method read the id of the block referenced by the ident object and uses it
        /// to query the failsafe object factory for an instance of IFCodeBlock.
        /// </summary>
        /// <param name="ident">The ident of type T</param>
        /// <param name="codeBlock">The code block that is referenced by the ident object</param>
        /// <returns>True if the code block could be created otherwise false.</returns>
        protected abstract bool TryGetCodeBlockCoreObjectOf(T ident, out IFCodeBlock codeBlock);

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }
    }
}
