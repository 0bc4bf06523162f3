/*
 * Wraps another ident data factory and puts the shared cache in front of TryCreateIdentData only.
 * A call first asks the cache, and only on a miss goes to the wrapped factory, then stores that
 * outcome under the ident. Every other create method forwards straight to the wrapped factory with
 * no caching. The cache is exposed as a property, so the same cache object can be inspected or
 * shared by other code.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Cache {
    using System.Collections.Generic ;

    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory ;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData ;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident ;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem ;
    using Siemens.Welrator.PlcLanguages.BlockLogic ;
    using System;

    internal class FactoryForIdentDataEOMDecoratorForCache : IFactoryForIdentDataEOMDecoratorForCache, IFactoryForIdentDataEOM {
        public IFactoryForIdentDataEOMCache Cache { get ; private set ; }
        

        /// <summary>
        /// For example, the first call for ident A misses the cache, asks the wrapped factory, and
        /// stores its identData. A second call for A is served from the cache and never reaches the
        /// wrapped factory.
        /// </summary>
        public bool TryCreateIdentData(IIdent ident, out IIdentDataEOM identData) {
            bool result = false ;

            identData = null ;
            
            // The outcome is stored even when the wrapped factory returns false. If that left
            // identData null, every later call for this ident gets false from the cache and the
            // wrapped factory is not asked again.
            if ( ident != null && !this.Cache.TryGetIdentDataFromCacheForCreateIdent( ident, out identData ) ) {
                result = m_Decorate.TryCreateIdentData( ident, out identData );
                this.Cache.AddIdentDataToCacheForCreateIdentData( ident, identData );
            } else if ( identData != null ) {
                result = true ;
            }
            return result ;
        }
        /// <summary>
        /// This method and every one after it pass their arguments through unchanged and return the
        /// wrapped factory's result. These kinds of ident data are therefore built fresh on each
        /// call.
        /// </summary>
        public IIdentDataEOM CreateInstructionData(string name, string version, bool? enoIsDeactivateable, IEnumerable<ITemplateVariableEOM> templateVariables, IEnumerable<IGenericParameterEOM> genericInterface) {
            return m_Decorate.CreateInstructionData( name, version, enoIsDeactivateable, templateVariables, genericInterface );
        }
        public Func<string, ISplSwType> GetStringToOperandSoftwareTypeConverter(VELVOTROInfo target) {
            return m_Decorate.GetStringToOperandSoftwareTypeConverter( target );
        }
        public bool TryCreateCallData(BlockClass? blockType, string name, DateTime? parameterModified, int? blockNumber, IEnumerable<ICallParameterDataEOM> parameters, out IIdentDataEOM callData) {
            return m_Decorate.TryCreateCallData( blockType, name, parameterModified, blockNumber, parameters, out callData );
        }
        public bool TryCreateConstantData(ConstantKindEOM? kind, Platform.DOLExternal.ConstantValueHandling.Format? constantFormat, Platform.DOLExternal.ConstantValueHandling.FormatFlags? constantFormatFlags, string value, string type, string simaticStorageName, string symbol, ulong? bitOffset, IIdentDataEOM simaticStorage , out IIdentDataEOM constant) {
            return m_Decorate.TryCreateConstantData( kind, constantFormat, constantFormatFlags, value, type, simaticStorageName, symbol, bitOffset, simaticStorage, out constant );
        }
        public bool TryCreateGlobalData(IEnumerable<ISymbolPathData> symbolPath, OperandRange? range, uint? bitOffset, int? blockNumber, GlobalDataKindEOM? kind, SimpleAccessModifier? simpleAccessModifier ,AccessModifier? accessModifier, string type, OperandWidth? width, string name, out IIdentDataEOM globalAccess) {
            return m_Decorate.TryCreateGlobalData( symbolPath, range, bitOffset, blockNumber, kind, simpleAccessModifier, accessModifier, type, width, name, out globalAccess );
        }
        public bool TryCreateIndirectAccessData(uint? bitOffset, IIdentDataEOM accessedSymbol, string type, out IIdentDataEOM indirectAccess) {
            return m_Decorate.TryCreateIndirectAccessData( bitOffset, accessedSymbol, type, out indirectAccess );
        }
        public bool TryCreateInstructionData(string name, string version, bool? enoIsDeactivateable, IEnumerable<ITemplateVariableEOM> templateVariables, IEnumerable<IGenericParameterEOM> genericInterface, out IIdentDataEOM identData) {
            return m_Decorate.TryCreateInstructionData( name, version, enoIsDeactivateable, templateVariables, genericInterface, out identData );
        }
        public  bool TryCreateLabelData(string name, out IIdentDataEOM label) {
            return m_Decorate.TryCreateLabelData( name, out label );
        }

        public bool TryCreateLocalData(IEnumerable<ISymbolPathData> symbolPath, uint? bitOffset, AccessModifier? accessModifier, string type, string name, out IIdentDataEOM localAccess) {
            return m_Decorate.TryCreateLocalData( symbolPath, bitOffset, accessModifier, type, name, out localAccess );
        }

        public bool TryCreateReferenceData(IIdentDataEOM accessedSymbol, out IIdentDataEOM referenceData) {
            return m_Decorate.TryCreateReferenceData( accessedSymbol, out referenceData );
        }

        public bool TryCreateUserTypeDataEOM(string name, int? blockNumber, BlockClass? blockType, out IIdentDataEOM userType) {
            return m_Decorate.TryCreateUserTypeDataEOM( name, blockNumber, blockType, out userType );
        }

        public bool TryCreateSystemTypeDataEOM(string name, int? blockNumber, BlockClass? blockType, out IIdentDataEOM systemType) {
            return m_Decorate.TryCreateSystemTypeDataEOM( name, blockNumber, blockType, out systemType );
        }

        public bool TryCreateExpressionData(int? constantValue, int? brivoBex_UID, out IIdentDataEOM expression) {
            return m_Decorate.TryCreateExpressionData( constantValue, brivoBex_UID, out expression );
        }

        /// <summary>
        /// Both the wrapped factory and the cache are required; a null for either throws
        /// ArgumentNullException naming that parameter, so TryCreateIdentData can use both without
        /// null checks.
        /// </summary>
        public FactoryForIdentDataEOMDecoratorForCache( IFactoryForIdentDataEOM decorate, IFactoryForIdentDataEOMCache cache ) {
            if ( decorate == null ) {
                throw new ArgumentNullException( "decorate" ) ;
            }
            m_Decorate = decorate ;
            if ( cache == null ) {
                throw new ArgumentNullException( "cache" ) ;
            }
            this.Cache = cache;
        }

        /// <summary>
        /// The wrapped factory that does the real creation. Because it is readonly, it stays the
        /// same for the whole lifetime of this decorator.
        /// </summary>
        private readonly IFactoryForIdentDataEOM m_Decorate ;
    }
}
