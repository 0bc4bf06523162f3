/*
 * Bundles an ident with its integer id, its Type and three providers (DB number, name path and
 * symbol key) into one read-only record. All six values are set once in the constructor and then
 * handed out unchanged by the getters. The same object serves both the private and the public
 * administration-item interface, so both views always see the same values.
 */
using System;

using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.AdminProvider;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class IdentAdministrationItem : IIdentAdministrationItemPrivate, IIdentAdministrationItem
    {
        private IIdentPrivate m_IdentInstance;
        private int m_ItemId;
        private Type m_IdentType;
        private IDbNumberProvider m_DbNumberProvider;
        private INamePathProvider m_NamePathProvider;
        private ISymbolKeyProvider m_SymbolKeyProvider;


        /// <summary>
        /// Arguments are stored exactly as given, with no null checks, so a null provider or ident
        /// is passed on unchanged to whoever reads the matching property. No member reassigns the
        /// fields after construction.
        /// </summary>
        internal IdentAdministrationItem(IIdentPrivate ident, int id, Type identType,
            IDbNumberProvider dbNumberProvider,
            INamePathProvider namePathProvider,
            ISymbolKeyProvider symbolKeyProvider)
        {
            m_IdentInstance = ident;
            m_ItemId = id;
            m_IdentType = identType;
            m_DbNumberProvider = dbNumberProvider;
            m_NamePathProvider = namePathProvider;
            m_SymbolKeyProvider = symbolKeyProvider;
        }

        public IDbNumberProvider DbNumberProvider
        {
            get
            {
                return m_DbNumberProvider;
            }
        }

        public int Id
        {
            get
            {
                return m_ItemId;
            }
        }

        public IIdentPrivate Ident
        {
            get
            {
                return m_IdentInstance;
            }
        }

        public Type IdentType
        {
            get
            {
                return m_IdentType;
            }
        }

        public INamePathProvider NamePathProvider
        {
            get
            {
                return m_NamePathProvider;
            }
        }

        public ISymbolKeyProvider SymbolKeyProvider
        {
            get
            {
                return m_SymbolKeyProvider;
            }
        }
    }
}
