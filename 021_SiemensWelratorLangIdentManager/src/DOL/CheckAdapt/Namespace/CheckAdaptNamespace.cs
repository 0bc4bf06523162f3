/*
 * Works out how the namespace of the context object has changed and which identifiers that change
 * touches. DetermineNamespaceChangeOfContextObject compares the context's current namespace with
 * the one held by the storage manager and returns a change kind.
 * GetRelevantIdentsForNamespaceChange and IsAffectedByNamespaceChange then act on that kind. A
 * namespace that was set or removed concerns identifiers by scope, while a changed namespace
 * concerns only identifiers whose own namespace begins with the old or the new one. Nothing is
 * cached, so each call reads the identifier manager afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace
{
    /// <summary>
    /// See <see cref="ICheckAdaptNamespace"/>.
    /// </summary>
    class CheckAdaptNamespace : ICheckAdaptNamespace
    {
        private IIdentManagerPrivate IdentManager { get; }

        public CheckAdaptNamespace(IIdentManagerPrivate identManager)
        {
            // set members
            IdentManager = identManager;
        }



        /// <summary>
        /// Set and Removed return every collected global identifier unfiltered and ignore both
        /// namespace arguments. Changed filters lazily, so the prefix test runs only when the
        /// result is enumerated. Unchanged and any other kind yield an empty sequence.
        /// </summary>
        public IEnumerable<IIdentPrivate> GetRelevantIdentsForNamespaceChange(NamespaceChangeKind changeKind,
            string currentNamespace, string oldNamespace)
        {
            switch (changeKind)
            {
                case NamespaceChangeKind.Set:
                case NamespaceChangeKind.Removed:
                    return GetAllGlobalIdents();

                case NamespaceChangeKind.Changed:
                    return GetRelevantGlobalIdents(currentNamespace, oldNamespace);

                default:
                    return Enumerable.Empty<IIdentPrivate>();
            }
        }

        public NamespaceChangeKind DetermineNamespaceChangeOfContextObject()
        {
            string currentNamespace = IdentManager.Context.NamespaceOfContextObject;
            string oldNamespace = IdentManager.StorageManager.GetStoredNamespaceOfContextObject();

            return DetermineNamespaceChangeKind(currentNamespace, oldNamespace);
        }

        /// <summary>
        /// Both arguments must be non-null, and an empty string stands for "no namespace". Equality
        /// is tested first, so two empty strings give Unchanged rather than Set. Examples: old ""
        /// and current "A" give Set, old "A" and current "" give Removed, old "A" and current "B"
        /// give Changed.
        /// </summary>
        public NamespaceChangeKind DetermineNamespaceChangeKind(string currentNamespace, string oldNamespace)
        {
            if (currentNamespace == null) throw new ArgumentNullException(nameof(currentNamespace));
            if (oldNamespace == null) throw new ArgumentNullException(nameof(oldNamespace));

            // The comparison ignores case, so "Lib" against "LIB" counts as Unchanged.
            if (currentNamespace.Equals(oldNamespace, StringComparison.InvariantCultureIgnoreCase))
            {
                return NamespaceChangeKind.Unchanged;
            }

            if (string.IsNullOrEmpty(oldNamespace))
            {
                return NamespaceChangeKind.Set;
            }

            if (string.IsNullOrEmpty(currentNamespace))
            {
                return NamespaceChangeKind.Removed;
            }

            return NamespaceChangeKind.Changed;
        }

        /// <summary>
        /// For Set and Removed the namespace is not looked at: an ident counts if it is public or
        /// is an IFBTBlock. For Changed both namespaces are read again here, so the answer reflects
        /// the context at call time.
        /// </summary>
        public bool IsAffectedByNamespaceChange(IIdentPrivate ident, NamespaceChangeKind changeKind)
        {
            switch (changeKind)
            {
                case NamespaceChangeKind.Set:
                case NamespaceChangeKind.Removed:
                    bool identIsPublic = ident.Scope == OperandScope.Public;
                    return identIsPublic || (ident is IFBTBlock);

                case NamespaceChangeKind.Changed:
                    string currentNamespace = IdentManager.Context.NamespaceOfContextObject;
                    string oldNamespace = IdentManager.StorageManager.GetStoredNamespaceOfContextObject();
                    return IsAffectedByNamespaceChange(ident, currentNamespace, oldNamespace);

                default:
                    return false;
            }
        }

        private IEnumerable<IIdentPrivate> GetRelevantGlobalIdents(string currentNamespace, string storedNamespace)
        {
            foreach (var ident in GetAllGlobalIdents())
            {
                if (IsAffectedByNamespaceChange(ident, currentNamespace, storedNamespace))
                {
                    yield return ident;
                }
            }
        }

        /// <summary>
        /// The query results are concatenated without removing repeats, so an ident appears once
        /// for each query that returns it. Plain idents and ISimaticStorage entries are kept only
        /// when their scope is Public.
        /// </summary>
        private IEnumerable<IIdentPrivate> GetAllGlobalIdents()
        {
            var allIdents = new List<IIdent>();

            allIdents.AddRange(IdentManager.GetIdentsByType<IIdent>()
                .Where(i => i.Scope == OperandScope.Public));
            allIdents.AddRange(IdentManager.GetIdentsByType<IGlobalConstant>());
            allIdents.AddRange(IdentManager.GetIdentsByType<ITypeOperand>(true));
            allIdents.AddRange(IdentManager.GetIdentsByType<ISimaticStorage>()
                .Where(i => ((IIdent)i).Scope == OperandScope.Public));
            allIdents.AddRange(IdentManager.GetIdentsByType<ISimpleAccess>(true));
            allIdents.AddRange(IdentManager.GetIdentsByType<INamedValueTypeIdent>());

            // Every collected ident must implement IIdentPrivate. The cast runs lazily, when the
            // result is enumerated.
            return allIdents.Select(a => (IIdentPrivate) a);
        }

        /// <summary>
        /// This is a case-insensitive prefix test against either namespace. Example: with old
        /// "Plant" and current "Site", an ident in "plant.Line1" or "Site" is affected, and one in
        /// "Other" is not.
        /// </summary>
        private bool IsAffectedByNamespaceChange(IIdentPrivate ident, string currentNamespace, string oldNamespace)
        {
            // Idents without a namespace of their own are never affected, and neither are those
            // whose namespace is empty.
            var namespaceIdent = ident as INamespaceEntityIdent;
            if(namespaceIdent == null)
                return false;

            string identNamespace = namespaceIdent.Namespace;
            if (string.IsNullOrEmpty(identNamespace))
                return false;

            return identNamespace.StartsWith(oldNamespace,StringComparison.InvariantCultureIgnoreCase) || 
                   identNamespace.StartsWith(currentNamespace, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
