using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// represents an Ident Administration in the read only mode
    /// </summary>
    internal sealed class ReaderMode_IdentDictionaryFacade : IIdentDictionaryFacadeIdent, IIdentAdministrationFacade
    {
        /// <summary>
        /// Storage manager interface:
        /// Interface for higher level database access, contains methods
        /// for inserting different Ident objects into the database, and operations on
        /// the database on several levels
        /// </summary>
        private readonly IIdentStorageManager m_Stoma;


        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderMode_IdentDictionaryFacade"/> class.
        /// </summary>
        /// <param name="stoma">The storage manager.</param>
        /// <exception cref="System.ArgumentNullException"> <paramref name="stoma"/> is <c>null</c>.</exception>
        public ReaderMode_IdentDictionaryFacade(IIdentStorageManager stoma)
        {
            if (stoma == null)
            {
                throw new ArgumentNullException("stoma");
            }
            m_Stoma = stoma;
        }
        #region IIdentDictionaryFacade methods
        /// <summary>
        /// Removes from symbolic dictionary.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="symbolicDictionaryKey">The symbolic dictionary key.</param>
        /// <param name="ident">The ident.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void RemoveFromSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Adds to symbolic dictionary.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="symbolicDictionaryKey">The symbolic dictionary key.</param>
        /// <param name="ident">The ident.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void AddToSymbolicDictionary(ISymbolicDictionaryKey symbolicDictionaryKey, IIdent ident)
        {
            Throw_NotSupported();
        }
        /// <summary>
        /// Adds to reference id dictionary.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void AddToRefIdDictionary(IIdent ident)
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Adds to constant database assignment dictionary.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="dbnum">The db number to which this constant db belongs.</param>
        /// <param name="ident">The ident (const db).</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void AddToConstDbAccDictionary(int dbnum, IIdent ident)
        {
            Throw_NotSupported();
        }
        /// <summary>
        /// Gets the count of the persistent idents in the dictionary.
        /// Always 0 in this mode.
        /// </summary>
        /// <returns>The number of persistent idents in the dictionary.</returns>
        public int CountPers
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Gets the count of the temporary idents in the dictionary.
        /// Always 0 in this mode.
        /// </summary>
        /// <returns>The number of temporary idents in the dictionary.</returns>
        public int CountTemp
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Removes the specified identifier.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void Remove(IIdent ident)
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Adds the specified ident.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void Add(IIdent ident)
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Returns the persistent Object that is keyed by <paramref name="refId" />.
        /// </summary>
        /// <param name="refId">The reference identifier.</param>
        /// <returns>
        /// The persistent Object that is keyed by  <paramref name="refId" />.
        /// </returns>
        public IIdent Get(int refId)
        {
            // Reads go straight to the storage manager, because this mode keeps no dictionaries of
            // its own. The int is cast to RefId to match the storage signature.
            return m_Stoma.IdentByRefId((RefId) refId);
        }

        /// <summary>
        /// Gets the const database accesses.
        /// </summary>
        /// <param name="dbNum">The database number.</param>
        /// <param name="mode">The search mode.</param>
        /// <returns>The const database accesses.</returns>
        public IList<IIdent> GetConstDbAccesses(int dbNum, IdentSearchMode mode)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns enumeration of all persistent Idents.
        /// </summary>
        /// <returns>
        /// Enumeration over all Idents in the dictionary.
        /// </returns>
        public IEnumerable<IIdent> GetEnumeratorForPersistentIdents()
        {
            // Asking for typeof(IIdent) with deep set to true returns every ident, whatever its
            // subtype.
            return m_Stoma.IdentsByType(typeof(IIdent), true); // all idents in any folder
        }

        /// <summary>
        /// Returns enumerations of all persistent Idents or if <paramref name="getDependentObjectsFirst"/> is true,
        /// ensures that first independent persistent Idents have been added from DB,
        /// then dependent persistent Idents  are added from DB.
        /// Dependent Idents are first depdbs , others are  data types ,data fbs ,udts etc
        /// </summary>
        /// <param name="getDependentObjectsFirst">if set to <c>true</c> [get dependent objects first].</param>
        /// <returns>
        /// Enumeration over all Idents in the dictionary.
        /// </returns>
        public IEnumerable<IIdent> GetEnumeratorForPersistentIdents(bool getDependentObjectsFirst)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Gets enumerator over all idents of type <paramref name="identType" />
        /// If <paramref name="deep" /> is true, idents of subtypes are contained too.
        /// </summary>
        /// <param name="identType">Type of objects whitch are wanted.</param>
        /// <param name="deep">if set to <c>true</c> all child objects of a IEnumerator found will be also searched.</param>
        /// <returns>
        /// Enumeration over all persistent Idents of given type .
        /// </returns>
        public IEnumerable<IIdent> GetEnumeratorForPersistentIdents(Type identType, bool deep)
        {
            return m_Stoma.IdentsByType(identType, deep);
        }
        /// <summary>
        /// Gets enumerator for all temporary idents of type <paramref name="identType" />.
        /// if <paramref name="deep" /> is true, idents of subtypes are contained too.
        /// There are no temporary idents in this mode.
        /// </summary>
        /// <param name="identType">The identifier type.</param>
        /// <param name="deep">if set to <c>true</c> all child objects of a enumerator found will be also searched.</param>
        /// <returns>Empty enumeration</returns>
        public IEnumerable<IIdent> GetEnumeratorForTemporaryIdents(Type identType, bool deep)
        {
            // There are no temporary idents in this mode, so the typed temporary query returns an
            // empty sequence and does not throw.
            return Enumerable.Empty<IIdent>();
        }
        /// <summary>
        /// Returns an enumerator over all temporary idents
        /// Not supported in this mode.
        /// </summary>
        /// <returns>Empty enumeration</returns>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public IEnumerable<IIdent> GetEnumeratorForTemporaryIdents()
        {
            // The untyped temporary enumerator throws NotSupportedException, unlike the typed
            // overload, which returns empty. The return statement after the call is never reached.
            Throw_NotSupported();
            return Enumerable.Empty<IIdent>();
        }
        /// <summary>
        /// Returns enumeration over all persistent Idents.
        /// </summary>
        /// <returns>
        /// Enumeration over all idents in the dictionary
        /// </returns>
        public IEnumerable<IIdent> GetEnumeratorForAllIdents()
        {
            // All idents means persistent idents only, because this mode holds no temporary ones.
            return GetEnumeratorForPersistentIdents();
        }

        /// <summary>
        /// Gets enumerator over all persistent idents of type <paramref name="identType" />.
        /// If <paramref name="deep" /> is true, idents of subtypes are contained too.
        /// </summary>
        /// <param name="identType">The ident type.</param>
        /// <param name="deep">if set to <c>true</c> [deep].</param>
        /// <returns>
        /// Enumeration over all persistent idents of given type
        /// </returns>
        public IEnumerable<IIdent> GetEnumeratorForAllIdents(Type identType, bool deep)
        {
            return GetEnumeratorForPersistentIdents(identType, deep);
        }

        /// <summary>
        /// Purges this instance.
        /// Not supported in this mode.
        /// </summary>
        /// <returns>The number of purged idents.</returns>
        /// <exception cref="System.NotSupportedException">.</exception>
        public int Purge()
        {
            // Purge throws NotSupportedException, so the return of 0 is never reached.
            Throw_NotSupported();
            return 0;
        }

        /// <summary>
        /// Gets an Ident from Dictionary.
        /// </summary>
        /// <param name="key">The symbol key.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>
        /// An IIdent from Dictionary
        /// </returns>
        public IIdent GetFromSymbolicDictionary(ISymbolicDictionaryKey key, IdentSearchMode searchMode)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Gets the interface access tree.
        /// </summary>
        /// <value>The interface access tree.</value>
        IInterfaceAccessTree IIdentDictionaryFacadeIdent.InterfaceAccessTree
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the simatic storage tree.
        /// </summary>
        /// <value>The simatic storage tree.</value>
        ISimaticStorageTree IIdentDictionaryFacadeIdent.SimaticStorageTree
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Removes from reference identifier dictionary.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="refId">The reference identifier.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void RemoveFromRefIdDictionary(int refId)
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Removes from constant database access dictionary.
        /// Not supported in this mode.
        /// </summary>
        /// <param name="dbnum">The db number.</param>
        /// <param name="ident">The ident.</param>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void RemoveFromConstDbAccDictionary(int dbnum, IIdent ident)
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Throws an <see cref="NotSupportedException" />. Reader content of PE should never change.
        /// This method will always throw an <see cref="NotSupportedException" />.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        private static void Throw_NotSupported(string msg = null)
        {
            // When no message is given, string concatenation treats null as empty, so the text
            // ends right after the prefix.
            throw new NotSupportedException("Not supported in ReaderMode: " + msg);
        }
        /// <summary>
        /// Clears this instance.
        /// Not supported in this mode.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public void Clear()
        {
            Throw_NotSupported();
        }

        /// <summary>
        /// Gets the persistent interface accesses.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>The persistent interface accesses.</returns>
        public IList<IInterfaceAccess> GetPersistentInterfaceAccesses(string key, Enums.IdentTreeAccessMode mode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the persistent simatic storages.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>The persistent simatic storages.</returns>
        public IList<ISimaticStorage> GetPersistentSimaticStorages(string key, Enums.IdentTreeAccessMode mode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets from symbolic dictionary.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <param name="searchMode">The search mode.</param>
        /// <returns>The ident from the symbolic dictionary.</returns>
        public IIdent GetFromSymbolicDictionary(IIdentPrivate ident, IdentSearchMode searchMode)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
