/*
 * Keeps the ident data already built for each ident, so that a factory can hand back the same
 * object when the same ident comes again. Null idents are never looked up or stored, and adding
 * data for an ident that is already present replaces the old entry.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Cache {
    using System.Collections.Generic ;

    using Siemens.Automation.Basics.Collections.Generic ;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData ;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident ;

    internal class FactoryForIdentDataEOMCache : IFactoryForIdentDataEOMCache {
        public int CountIdentDataInCache { get { return m_IdentToIdentData.Count ; } }

        /// <summary>
        /// The result is true only when the ident is non-null and has an entry; a null ident
        /// returns false with identData left null.
        /// </summary>
        public bool TryGetIdentDataFromCacheForCreateIdent(IIdent ident, out IIdentDataEOM identData) {
            bool result = false ;
            identData = null ;
            if ( ident != null && m_IdentToIdentData.TryGetValue( ident, out identData ) ) {
                result = true ;
            }

            return result ;
        }

        /// <summary>
        /// Removing first is needed because IDictionary.Add throws for a key it already holds, so
        /// the newest data wins. A null identData is stored like any other value.
        /// </summary>
        public void AddIdentDataToCacheForCreateIdentData(IIdent ident, IIdentDataEOM identData) {
            if ( ident != null ) {
                if ( m_IdentToIdentData.ContainsKey( ident ) ) {
                    m_IdentToIdentData.Remove( ident ) ;
                }
                m_IdentToIdentData.Add( ident, identData );
            }
        }
        public FactoryForIdentDataEOMCache( ) {
        }

        private readonly IDictionary<IIdent, IIdentDataEOM> m_IdentToIdentData = new PEDictionary<IIdent, IIdentDataEOM>( ) ;
    }
}
