/*
 * Indexes idents in four structures kept in step: a main dictionary keyed by RefId, a type tree
 * that is updated whenever that dictionary is, a symbolic-key dictionary, and lists of idents
 * grouped by DB number. The public Add and Remove methods hand this facade to the ident itself.
 * The explicit interface members are the single-structure updates that this process can use, and
 * they throw on duplicate or missing keys where noted. Purge clears everything and re-adds only
 * idents marked unpurgeable. In DEBUG builds, a consistency check compares the RefId and symbolic
 * dictionaries, and a nesting counter can suspend it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class TempIdentDictionaryFacade : IIdentDictionaryFacadeIdent
    {
        /// <summary>
        /// This is only the starting capacity; the symbolic dictionary still grows past 100
        /// entries.
        /// </summary>
        internal const int DefaultSymbolicDictionarySize = 100;

        // id based dictionaries
        protected Dictionary<int, IIdent> m_RefIdHt;
        protected Dictionary<ISymbolicDictionaryKey, IIdent> m_SymbolicDictionary;
        protected Dictionary<int, IList<IIdent>> m_ConstDbAccesses;

        protected IIdentManagerTypeTree m_TypeTree;
        /// <summary>
        /// This is a nesting depth: each Suspend call adds one and each Resume call takes one away,
        /// so the check runs again only after every suspend has been matched.
        /// </summary>
        protected uint m_SuspendDictCheck;

        public TempIdentDictionaryFacade()
        {
            m_RefIdHt = new Dictionary<int, IIdent>();
            m_TypeTree = new IdentManagerTypeTree();
            // Keys are matched through SymbolicDictionaryKey_Comparer rather than the key type's
            // own equality.
            m_SymbolicDictionary = new Dictionary<ISymbolicDictionaryKey, IIdent>(
                DefaultSymbolicDictionarySize, SymbolicDictionaryKey_Comparer.Instance);
            m_ConstDbAccesses = new Dictionary<int, IList<IIdent>>();
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled away in
        /// non-DEBUG builds, so it has no effect there.
        /// </summary>
        [Conditional("DEBUG")]
        public void SuspendCheckRefIdListAgainstSymbolicList()
        {
            m_SuspendDictCheck++;
        }

        [Conditional("DEBUG")]
        public void ResumeCheckRefIdListAgainstSymbolicList()
        {
            // The guard keeps an unmatched Resume from wrapping the unsigned counter around to its
            // maximum value.
            if (m_SuspendDictCheck > 0)
            {
                m_SuspendDictCheck--;
            }
        }

        #region ToString

        /// <summary>
        /// An example result is "count: 3, sym: 2, {&lt;full type name&gt;}"; "null" is printed in
        /// place of a count if that dictionary is missing.
        /// </summary>
        public override string ToString()
        {
            var result = "";
            result += "count: " + (null != m_RefIdHt ? m_RefIdHt.Count.ToString() : "null");
            result += ", sym: " + (null != m_SymbolicDictionary ? m_SymbolicDictionary.Count.ToString() : "null");
            result += ", {" + GetType() + "}";
            return result;
        }

        #endregion
        /// <summary>
        /// Purge relies on this method. Derived classes that add their own indexes can override it
        /// so those indexes are emptied too.
        /// </summary>
        internal virtual void ClearDictionaries()
        {
            m_SymbolicDictionary.Clear();
            m_TypeTree.Clear();
            m_ConstDbAccesses.Clear();
            m_RefIdHt.Clear();
        }

        [Conditional("DEBUG")]
        protected void CheckRefIdListAgainstSymbolicList()
        {
            if (m_SuspendDictCheck > 0)
            {
                return;
            }
            // The first pass requires every symbolic entry to be present in the RefId dictionary,
            // and it re-indexes those idents by RefId for the second pass.
            var newValueMapping = new Automation.Basics.Collections.Generic.PEDictionary<int, IIdent>(m_SymbolicDictionary.Count);
            foreach (var (key, ident) in m_SymbolicDictionary)
            {
                if (!m_RefIdHt.ContainsKey(ident.RefId))
                {
                    throw new IdentDictionaryFacadeException("The m_SymbolicDictionary contains an ident that does not exist in the m_refIdHT list.");
                }
                newValueMapping.Add(ident.RefId, ident);
            }

            foreach (var pair in m_RefIdHt)
            {
                // These kinds are exempt from needing a symbolic entry: constants without a
                // TagRef, instructions, native idents and registers, and global accesses that have
                // no access objects and an empty symbolic string. Any other ident with a non-empty
                // name must appear in the symbolic dictionary.
                if ((pair.Value is IConstant && null == ((IConstant)pair.Value).TagRef && !(pair.Value is IAddress)) ||
                    pair.Value is IInstruction ||
                    (pair.Value is IGlobalAccess && null == ((IGlobalAccess)pair.Value).AccessObjects &&
                     String.IsNullOrEmpty(((IIdentPrivate)pair.Value).GetSymbolicIdentString())) ||
                    pair.Value is INativeIdent || pair.Value is INativeRegister ||
                    (pair.Value is IConstant && null == ((IConstant)pair.Value).TagRef) ||
                    (pair.Value is IGlobalAccess && null == ((IGlobalAccess)pair.Value).AccessObjects &&
                     String.IsNullOrEmpty(((IIdentPrivate)pair.Value).GetSymbolicIdentString())))
                {
                }
                else if (!String.IsNullOrEmpty(pair.Value.Name))
                {
                    if (!newValueMapping.ContainsKey(pair.Key))
                    {
                        throw new IdentDictionaryFacadeException("The m_refIdHT list contains an ident that does not exist in the m_SymbolicDictionary.");
                    }
                }
                if (!m_RefIdHt.ContainsKey(pair.Value.RefId))
                {
                    throw new IdentDictionaryFacadeException("The m_refIdHT dictionary is inconsistent.");
                }
            }
        }

        void IIdentDictionaryFacadeIdent.RemoveFromSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
        {
            // The ident argument is not consulted; only the key decides what is removed, and a
            // missing key throws.
            if (!m_SymbolicDictionary.ContainsKey(symbolicDictionaryKey))
            {
                throw (new IdentDictionaryFacadeException("The key does not exist in the symbolic dictionary: " 
                    + symbolicDictionaryKey));
            }
            else
            {
                m_SymbolicDictionary.Remove(symbolicDictionaryKey);
            }
        }

        void IIdentDictionaryFacadeIdent.AddToSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
        {
            // Duplicate keys throw, and the message lists both the existing ident and the new
            // ident to help trace the clash.
            if (m_SymbolicDictionary.ContainsKey(symbolicDictionaryKey))
            {
                var existingIdent = m_SymbolicDictionary[symbolicDictionaryKey];
                var sb = new System.Text.StringBuilder(128);
                sb.AppendLine("The symbolic dictionary key already exists");
                sb.Append("existing ident: "); sb.AppendLine(existingIdent.ToString());
                sb.Append("ident for which addition was attempted: "); sb.AppendLine(ident.ToString());
                sb.AppendLine("symbolic key: " + symbolicDictionaryKey);
                throw (new IdentDictionaryFacadeException(sb.ToString()));
            }
            else
            {
                m_SymbolicDictionary.Add(symbolicDictionaryKey, ident);
            }
        }

        void IIdentDictionaryFacadeIdent.AddToRefIdDictionary(IIdent ident)
        {
            if (null == ident)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            // Dictionary.Add throws on a duplicate RefId before the type tree is touched, so the
            // two structures stay aligned.
            m_RefIdHt.Add(ident.RefId, ident);
            m_TypeTree.AddIdent(ident);
        }

        void IIdentDictionaryFacadeIdent.AddToConstDbAccDictionary(System.Int32 dbNum, IIdent ident)
        {
            if (null == ident)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            IList<IIdent> identList;
            // Each DB number's list is created on first use. Idents already in the list are
            // skipped, so adding the same ident twice for one DB number stores it once.
            if (m_ConstDbAccesses.ContainsKey(dbNum))
            {
                identList = m_ConstDbAccesses[dbNum];
            }
            else
            {
                identList = new List<IIdent>();
                m_ConstDbAccesses.Add(dbNum, identList);
            }
            if (!identList.Contains(ident))
            {
                identList.Add(ident);
            }
        }

        /// <summary>
        /// This class has no such trees, so it returns null; derived classes can override these
        /// properties.
        /// </summary>
        public virtual IInterfaceAccessTree InterfaceAccessTree => null;

        public virtual ISimaticStorageTree SimaticStorageTree => null;

        void IIdentDictionaryFacadeIdent.RemoveFromRefIdDictionary(int refId)
        {
            // An unknown RefId is ignored silently, unlike Remove(int), which throws.
            if (!m_RefIdHt.ContainsKey(refId))
            {
                return;
            }
            var ident = m_RefIdHt[refId];
            m_TypeTree.RemoveIdent(ident);
            m_RefIdHt.Remove(refId);
        }

        void IIdentDictionaryFacadeIdent.RemoveFromConstDbAccDictionary(Int32 dbNum, IIdent ident)
        {
            if (m_ConstDbAccesses.ContainsKey(dbNum))
            {
                var identList = m_ConstDbAccesses[dbNum];
                if (identList.Contains(ident))
                {
                    identList.Remove(ident);
                    // An empty list is dropped, so the DB number disappears as a key and
                    // GetConstDbAccesses returns a fresh empty list for it.
                    if (identList.Count == 0)
                    {
                        m_ConstDbAccesses.Remove(dbNum);
                    }
                }
            }
        }

        // IIdentDictionaryFacade - Common interface
        public void Remove(int refId)
        {
            IdentBl.Ident ident;
            if (m_RefIdHt.ContainsKey(refId))
            {
                // Besides the unknown-RefId exception below, this cast throws InvalidCastException
                // if the stored ident is not an IdentBl.Ident.
                ident = (IdentBl.Ident) m_RefIdHt[refId];
            }
            else
            {
                throw (new IdentDictionaryFacadeException("Unknow RefId " + refId.ToString()));
            }
            Remove(ident);
        }

        public void Remove(IIdent ident)
        {
            // Both dictionary updates are delegated to the ident, which receives this facade; the
            // RefId entry is handled before the symbolic entry, and Add uses the same order.
            if (null == ident)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            ((IIdentPrivate)ident).RemoveFromRefIdDictionary(this);
            ((IIdentPrivate)ident).RemoveFromSymbolicDictionary(this);
        }

        public void Add(IIdent ident)
        {
            if (null == ident)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            ((IIdentPrivate)ident).AddToRefIdDictionary(this);
            ((IIdentPrivate)ident).AddToSymbolicDictionary(this);
        }

        public int Count
        {
            get
            {
                if (null != m_RefIdHt)
                {
                    return m_RefIdHt.Count;
                }
                return 0;
            }
        }

        public IIdent Get(int refId)
        {
            IIdent result = null;
            // The result is null for an unknown RefId, and also when the RefId dictionary is
            // missing.
            m_RefIdHt?.TryGetValue(refId, out result);
            return result;
        }

        public IEnumerable<IIdent> GetEnumeratorForIdents()
        {
            // The idents are yielded lazily from the live dictionary, so changing the facade while
            // a caller is enumerating makes the enumeration throw.
            foreach (var item in m_RefIdHt.Values)
            {
                yield return item;
            };
        }

        public IList<IIdent> GetConstDbAccesses(System.Int32 dbNum)
        {
            // An unknown DB number gets a new list that is not stored, so items added to it are
            // lost. For a known DB number, the stored list itself is returned.
            if (!m_ConstDbAccesses.ContainsKey(dbNum))
            {
                IList<IIdent> result = new List<IIdent>();
                return result;
            }
            return m_ConstDbAccesses[dbNum];
        }

        public IEnumerable<IIdent> GetEnumeratorForIdents(bool getDependentObjectsFirst)
        {
            TopologicalSorter sorter = new TopologicalSorter();
            // When this is false, idents come back in plain dictionary order; when true, the
            // topological sorter reorders them by their dependencies.
            if (false == getDependentObjectsFirst)
            {
                return GetEnumeratorForIdents();
            }
            return sorter.SortIdentsByDependencies(GetEnumeratorForIdents());
        }

        public IEnumerable<IIdent> GetEnumeratorForIdents(Type identType, bool deep, bool publicOnly)
        {
            return m_TypeTree.GetIdentsOfType(identType, deep, publicOnly);
        }

        public int Purge()
        {
            // The list is seeded with 0, so Min never sees an empty list and the result is never
            // above 0. For example, unpurgeable RefIds 5 and 9 give Min({0,5,9}) = 0.
            List<int> refidList = new List<int> { 0 };
            List<IIdent> identList = new List<IIdent>();

            // The survivors are collected into lists first, so ClearDictionaries runs only after
            // this enumeration over the type tree has finished.
            foreach (IIdentInternal ident in GetEnumeratorForIdents(typeof(IIdent), true, false))
            {
                if (ident.IsUnpurgeable)
                {
                    refidList.Add(((IIdent)ident).RefId);
                    identList.Add((IIdent)ident);
                }
            }

            ClearDictionaries();

            foreach (IIdent ident in identList)
            {
                // Re-adding goes through Add, so each surviving ident gets its RefId, type-tree
                // and symbolic entries rebuilt. DB-number lists are not rebuilt here.
                Add(ident);
            }

            return refidList.Min();
        }

        public IIdent GetFromSymbolicDictionary(ISymbolicDictionaryKey key)
        {
            // A missing key gives null instead of throwing.
            m_SymbolicDictionary.TryGetValue(key, out IIdent result);
            return result;
        }
    }
}
