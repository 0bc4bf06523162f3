using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Globalization;
using Siemens.Welrator.Lang.IdentManager.DOL.SDKModel;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Administration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.SymbolProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Services.IdentReferencing;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Attributes;
using Siemens.Welrator.Lang.IdentManager.DOL.Strategies.ReferenceResolver;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Rename
{
    /// <summary>
    /// Rename support class for named value definitions
    /// </summary>
    internal class IdentManagerNamedValueRenameSupport : IdentManagerRenameSupportBase
    {
        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="identManager">the ident manager</param>
        /// <param name="symbolProvider">the symbol provider</param>
        public IdentManagerNamedValueRenameSupport(IBaseIdentManagerPrivate identManager, IIdentSymbolProviderPrivate symbolProvider)
            : base(identManager, symbolProvider)
        {
        }

        #region IdentManagerRenameSupportBase Members

        /// <summary>
        /// Find an ident for a NV
        /// </summary>
        /// <param name="nameParts">The name parts, fully qualified but without the root prefix</param>
        /// <returns>The ident or null</returns>
        protected override IIdent FindIdent(IList<string> nameParts)
        {
            // Every part but the last names the owning definition and the last part is the named
            // value, so ["Lib", "Colors", "Red"] looks up "Red" under "Lib.Colors". An empty list
            // makes Last() throw InvalidOperationException.
            string fullyQualifiedNvtName = GetFullyQualifiedNameForNV(nameParts);
            return GetNamedValueIdent(fullyQualifiedNvtName, nameParts.Last());
        }

        /// <summary>
        /// Get the FQN for the new name.
        /// </summary>
        /// <param name="nameParts">The name parts to construct the FQN from</param>
        /// <returns>The FQN</returns>
        protected override string GetFullyQualifiedName(IList<string> nameParts)
        {
            // The last part is dropped, so the name returned belongs to the owning definition, not
            // to the named value.
            IList<string> nameList = nameParts.Take(nameParts.Count - 1).ToList();
            return string.Join(SpecialChars.Dot.ToString(), nameList);
        }

        /// <summary>
        /// Updates the symbol cache
        /// </summary>
        /// <param name="currentIdent">the current ident</param>
        protected override void UpdateSymbolCache(IIdent currentIdent)
        {
            IdentSymbolProvider.UpdateSymbolCache(new List<IIdent> { currentIdent }, true);
        }

        /// <summary>
        /// Rename a named value definition
        /// </summary>
        /// <param name="identToRename">The ident of the NVT to rename</param>
        /// <param name="newNameParts">the new name parts, fully qualified without the root prefix</param>
        protected override void RenameIdent(IIdent identToRename, IList<string> newNameParts)
        {
            // Only the last part is used; the leading parts are ignored here, so the value keeps
            // its owning definition.
            this.RenameIdent(identToRename, newNameParts.Last());
        }

        private string GetFullyQualifiedNameForNV(IList<string> nameParts)
        {
            // Same rule as GetFullyQualifiedName: join every part except the last with dots.
            IList<string> newFullyQualifiedNameParts = nameParts.Take(nameParts.Count - 1).ToList();
            return string.Join(SpecialChars.Dot.ToString(), newFullyQualifiedNameParts);
        }

        private INamedValueIdent GetNamedValueIdent(string fullyQualifiedNvtName, string namedValueName)
        {
            ISymbolicDictionaryKey symbolicDictionaryKey = GetNamedValueSymbolKey(fullyQualifiedNvtName, namedValueName, this.IdentManager);
            // The "as" cast gives null when the entry found is not an INamedValueIdent, so
            // FindIdent returns null rather than throwing.
            return this.IdentManager.IdentDictionaryFacade.GetFromSymbolicDictionary(symbolicDictionaryKey, default(IdentSearchMode)) as INamedValueIdent;
        }
        #endregion
    }
}
