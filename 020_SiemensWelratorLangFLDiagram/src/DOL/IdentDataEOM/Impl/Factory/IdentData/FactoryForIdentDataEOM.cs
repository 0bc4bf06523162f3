/*
 * Builds EOM identifier data objects in one of two ways: from explicit field values through the
 * typed TryCreate methods, or from an existing IIdent through TryCreateIdentData, which picks a
 * path by the ident's runtime interface. Each kind is handled by its own sub-factory, created on
 * first use and kept for the life of this instance. Every sub-factory receives the shared
 * IIdentInfo, this factory, and a delegate to TryCreateIdentDataCached. Any nested ident a
 * sub-factory has to convert therefore goes back through the cache decorator that was built at
 * construction from this factory and the caller's cache.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData
{
    /// <summary>
    /// Front end for all ident data kinds; the actual construction of each kind lives in the Impl
    /// sub-factories held below.
    /// </summary>
    internal sealed class FactoryForIdentDataEOM : IFactoryForIdentDataEOM
    {
        #region Member

        /// <summary>
        /// Sub-factory fields stay null until their matching property getter first runs, so kinds
        /// never requested are never instantiated.
        /// </summary>
        private Impl.FactoryForInstructionDataEOM m_FactoryForInstructionDataEOM = null;
        private Impl.FactoryForCallDataEOM m_FactoryForCallDataEOM = null;
        private Impl.FactoryForLabelDataEOM m_FactoryForLabelDataEOM = null;
        private Impl.FactoryForConstantDataEOM m_FactoryForConstantDataEOM = null;
        private Impl.FactoryForLocalDataEOM m_FactoryForLocalDataEOM = null;
        private Impl.FactoryForGlobalDataEOM m_FactoryForGlobalDataEOM = null;
        private Impl.FactoryForIndirectDataEOM m_FactoryForIndirectDataEOM = null;
        private Impl.FactoryForReferenceDataEOM m_FactoryForReferenceEOM = null;
        private Impl.FactoryForUserTypeDataEOM m_FactoryForUserTypeDataEOM = null;
        private Impl.FactoryForSystemTypeDataEOM m_FactoryForSystemTypeDataEOM = null;
        private Impl.FactoryForExpressionDataEOM m_FactoryForExpressionDataEOM = null;
        /// <summary>
        /// Decorator built in the constructor from this factory and the supplied cache; it is the
        /// target of every recursive conversion the sub-factories request through
        /// TryCreateIdentDataCached.
        /// </summary>
        private Cache.FactoryForIdentDataEOMDecoratorForCache m_FactoryForIdentDataEOMCache = null;

        /// <summary>
        /// Shared ident information handed unchanged to each sub-factory; the constructor
        /// guarantees it is non-null.
        /// </summary>
        private IIdentInfo m_IdentInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Only identInfo is checked for null here; the cache argument is passed straight to the
        /// decorator without a check in this code.
        /// </summary>
        public FactoryForIdentDataEOM(IIdentInfo identInfo, Cache.IFactoryForIdentDataEOMCache cache)
        {
            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

            // Assigned before the decorator is built, so the instance passed to the decorator
            // already has its IdentInfo set.
            m_IdentInfo = identInfo;

            m_FactoryForIdentDataEOMCache = new Cache.FactoryForIdentDataEOMDecoratorForCache(this, cache);
        }
        #endregion

        #region Properties

        private IIdentInfo IdentInfo
        {
            get
            {
                return m_IdentInfo;
            }
        }

        /// <summary>
        /// Each of these getters creates its sub-factory on the first read and returns that same
        /// object on later reads, so the sub-factory's state lasts as long as this factory.
        /// </summary>
        private Impl.FactoryForInstructionDataEOM FactoryForInstructionDataEOM
        {
            get
            {
                if (m_FactoryForInstructionDataEOM == null)
                {
                    m_FactoryForInstructionDataEOM = new Impl.FactoryForInstructionDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForInstructionDataEOM;
            }
        }

        private Impl.FactoryForCallDataEOM FactoryForCallDataEOM
        {
            get
            {
                if (m_FactoryForCallDataEOM == null)
                {
                    m_FactoryForCallDataEOM = new Impl.FactoryForCallDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForCallDataEOM;
            }
        }

        private Impl.FactoryForLabelDataEOM FactoryForLabelDataEOM
        {
            get
            {
                if (m_FactoryForLabelDataEOM == null)
                {
                    m_FactoryForLabelDataEOM = new Impl.FactoryForLabelDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForLabelDataEOM;
            }
        }

        private Impl.FactoryForConstantDataEOM FactoryForConstantDataEOM
        {
            get
            {
                if (m_FactoryForConstantDataEOM == null)
                {
                    m_FactoryForConstantDataEOM = new Impl.FactoryForConstantDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForConstantDataEOM;
            }
        }

        private Impl.FactoryForLocalDataEOM FactoryForLocalDataEOM
        {
            get
            {
                if (m_FactoryForLocalDataEOM == null)
                {
                    m_FactoryForLocalDataEOM = new Impl.FactoryForLocalDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForLocalDataEOM;
            }
        }

        private Impl.FactoryForGlobalDataEOM FactoryForGlobalDataEOM
        {
            get
            {
                if (m_FactoryForGlobalDataEOM == null)
                {
                    m_FactoryForGlobalDataEOM = new Impl.FactoryForGlobalDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForGlobalDataEOM;
            }
        }

        private Impl.FactoryForIndirectDataEOM FactoryForIndirectDataEOM
        {
            get
            {
                if (m_FactoryForIndirectDataEOM == null)
                {
                    m_FactoryForIndirectDataEOM = new Impl.FactoryForIndirectDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForIndirectDataEOM;
            }
        }

        private Impl.FactoryForReferenceDataEOM FactoryForReferenceDataEOM
        {
            get
            {
                if (m_FactoryForReferenceEOM == null)
                {
                    m_FactoryForReferenceEOM = new Impl.FactoryForReferenceDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForReferenceEOM;
            }
        }

        private Impl.FactoryForUserTypeDataEOM FactoryForUserTypeDataEOM
        {
            get
            {
                if (m_FactoryForUserTypeDataEOM == null)
                {
                    m_FactoryForUserTypeDataEOM = new Impl.FactoryForUserTypeDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForUserTypeDataEOM;
            }
        }

        private Impl.FactoryForSystemTypeDataEOM FactoryForSystemTypeDataEOM
        {
            get
            {
                if (m_FactoryForSystemTypeDataEOM == null)
                {
                    m_FactoryForSystemTypeDataEOM = new Impl.FactoryForSystemTypeDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForSystemTypeDataEOM;
            }
        }

        private Impl.FactoryForExpressionDataEOM FactoryForExpressionDataEOM
        {
            get
            {
                if (m_FactoryForExpressionDataEOM == null)
                {
                    m_FactoryForExpressionDataEOM = new Impl.FactoryForExpressionDataEOM(this.IdentInfo, this, TryCreateIdentDataCached);
                }
                return m_FactoryForExpressionDataEOM;
            }
        }

        /// <summary>
        /// Passed as a delegate to every sub-factory, so a nested ident is resolved through the
        /// cache decorator rather than directly through TryCreateIdentData.
        /// </summary>
        private bool TryCreateIdentDataCached(IIdent ident, out IIdentDataEOM identData)
        {
            return m_FactoryForIdentDataEOMCache.TryCreateIdentData(ident, out identData);
        }
        #endregion

        /// <summary>
        /// plc is checked as soon as the method is called, but the converter is not built until the
        /// returned delegate is invoked for the first time.
        /// </summary>
        public Func<string, ISplSwType> GetStringToOperandSoftwareTypeConverter(VELVOTROInfo plc)
        {
            if (plc == null)
            {
                throw new ArgumentNullException("plc");
            }

            // local variable to wrap Operand Software Type converter, initialized on demand
            IOperandTypeStringConverter converter = null;
            // return delegate that provides encapsulates conversion of type string to operand software type
            return (string typeString) =>
            {
                if ((converter == null))
                {
                    // The block logic extraction service is looked up only on the first
                    // conversion; a delegate that is never invoked never touches plc.Services.
                    converter = plc.Services.Get<IBlockLogicExtractionInterface>().CreateOperandTypeStringConverter(plc);
                }
                return converter.GetOperandSoftwareType(typeString);
            };
        }

        /// <summary>
        /// Throwing variant of TryCreateInstructionData: it converts a false result into an
        /// IdentDataEOMException and otherwise returns the created data.
        /// </summary>
        public IIdentDataEOM CreateInstructionData(string name, string version, bool? enoIsDeactivateable, IEnumerable<ITemplateVariableEOM> templateVariables, IEnumerable<IGenericParameterEOM> genericInterface)
        {
            IIdentDataEOM identData;
            if (!this.TryCreateInstructionData(name, version, enoIsDeactivateable, templateVariables, genericInterface, out identData))
            {
                throw new IdentDataEOMException("can't create IIdentData");
            }
            return identData;
        }

        /// <summary>
        /// This method and the TryCreate methods after it forward their arguments unchanged to the
        /// matching sub-factory and return its bool result.
        /// </summary>
        public bool TryCreateInstructionData(string name, string version, bool? enoIsDeactivateable, IEnumerable<ITemplateVariableEOM> templateVariables, IEnumerable<IGenericParameterEOM> genericInterface,
            out IIdentDataEOM identData)
        {
            return this.FactoryForInstructionDataEOM.TryCreateInstructionData(name, version, enoIsDeactivateable, templateVariables, genericInterface, out identData);
        }

        public bool TryCreateCallData(BlockClass? blockType, string name, DateTime? parameterModified, int? blockNumber, IEnumerable<ICallParameterDataEOM> parameters, out IIdentDataEOM callData)
        {
            return this.FactoryForCallDataEOM.TryCreateCallData(blockType, name, parameterModified, blockNumber, parameters, out callData);
        }

        public bool TryCreateLabelData(string Name, out IIdentDataEOM label)
        {
            return this.FactoryForLabelDataEOM.TryCreateLabelData(Name, out label);
        }

        /// <summary>
        /// The constant's storage can come either as a name (simaticStorageName) or as already
        /// built ident data (simaticStorage); both are forwarded as given.
        /// </summary>
        public bool TryCreateConstantData(ConstantKindEOM? kind, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format? constantFormat,
            Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags? constantFormatFlags,
            string value, string type, string simaticStorageName, string symbol, ulong? bitOffset, IIdentDataEOM simaticStorage,
            out IIdentDataEOM constant)
        {
            return this.FactoryForConstantDataEOM.TryCreateConstantData(kind, constantFormat, constantFormatFlags, value, type, simaticStorageName, symbol, bitOffset, simaticStorage, out constant);
        }

        /// <summary>
        /// Shares its sub-factory with the ident-based global paths in TryCreateIdentData, so
        /// explicit values and converted idents are built by the same code.
        /// </summary>
        public bool TryCreateGlobalData(IEnumerable<ISymbolPathData> symbolPath, OperandRange? range, uint? bitOffset, int? blockNumber, GlobalDataKindEOM? kind, SimpleAccessModifier? simpleAccessModifier, AccessModifier? accessModifier, string type, OperandWidth? width, string name, out IIdentDataEOM globalAccess)
        {
            return this.FactoryForGlobalDataEOM.TryCreateGlobalData(symbolPath, range, bitOffset, blockNumber, kind, simpleAccessModifier, accessModifier, type, width, name, out globalAccess);
        }

        public bool TryCreateIndirectAccessData(uint? bitOffset, IIdentDataEOM accessedSymbol, string type, out IIdentDataEOM indirectAccess)
        {
            return this.FactoryForIndirectDataEOM.TryCreateIndirectAccessData(bitOffset, accessedSymbol, type, out indirectAccess);
        }

        public bool TryCreateLocalData(IEnumerable<ISymbolPathData> symbolPath, uint? bitOffset, AccessModifier? accessModifier,
            string type, string name, out IIdentDataEOM localAccess)
        {
            return this.FactoryForLocalDataEOM.TryCreateLocalData(symbolPath, bitOffset, accessModifier, type, name, out localAccess);
        }

        public bool TryCreateReferenceData(IIdentDataEOM accessedSymbol, out IIdentDataEOM referenceData)
        {
            return this.FactoryForReferenceDataEOM.TryCreateReferenceData(accessedSymbol, out referenceData);
        }

        public bool TryCreateUserTypeDataEOM(string name, int? blockNumber, BlockClass? blockType, out IIdentDataEOM userType)
        {
            return this.FactoryForUserTypeDataEOM.TryCreateUserTypeDataEOM(name, blockNumber, blockType, out userType);
        }

        public bool TryCreateSystemTypeDataEOM(string name, int? blockNumber, BlockClass? blockType, out IIdentDataEOM systemType)
        {
            return this.FactoryForSystemTypeDataEOM.TryCreateSystemTypeDataEOM(name, blockNumber, blockType, out systemType);
        }

        public bool TryCreateExpressionData(int? constantValue, int? brivoBex_UID, out IIdentDataEOM expression)
        {
            return this.FactoryForExpressionDataEOM.TryCreateExpressionData(constantValue, brivoBex_UID, out expression);
        }

        /// <summary>
        /// Tests run from top to bottom, and the first matching interface wins. An ident that
        /// implements several of these interfaces is handled only by the earliest branch.
        /// Reordering the tests changes which sub-factory converts such an ident.
        /// </summary>
        public bool TryCreateIdentData(IIdent ident, out IIdentDataEOM identData)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            // The sub-factories' bool results are ignored; success is judged only by whether
            // identData ends up non-null. Starting from null makes that final check meaningful.
            identData = null;
            if (ident is IInstruction)
            {
                this.FactoryForInstructionDataEOM.TryCreateInstructionData((IInstruction)ident, out identData);
            }
            else if (ident is IBlockInterfaceInfo)
            {
                // The call sub-factory receives the ident and, separately, its TypeOperand read
                // through the internal interface.
                this.FactoryForCallDataEOM.TryCreateCallData((IBlockInterfaceInfoInternal)ident, ((IBlockInterfaceInfoInternal)ident)?.TypeOperand, out identData);
            }
            else if (ident is ILabel)
            {
                this.FactoryForLabelDataEOM.TryCreateLabelData((ILabel)ident, out identData);
            }
            else if (ident is IConstant)
            {
                this.FactoryForConstantDataEOM.TryCreateConstantData((IConstant)ident, out identData);
            }
            else if (ident is IInterfaceAccess)
            {
                // Interface accesses go to the local data factory; the simple and global accesses
                // that follow all go to the global factory.
                this.FactoryForLocalDataEOM.TryCreateLocalData((IInterfaceAccess)ident, out identData);
            }
            else if (ident is ISimpleAccess)
            {
                // ISimpleAccess is tested before IGlobalAccess, so an ident implementing both uses
                // the ISimpleAccess overload.
                this.FactoryForGlobalDataEOM.TryCreateGlobalData((ISimpleAccess)ident, out identData);
            }
            else if (ident is IGlobalAccess)
            {
                this.FactoryForGlobalDataEOM.TryCreateGlobalData((IGlobalAccess)ident, out identData);
            }
            else if (ident is IAufDBBlock)
            {
                // An IAufDBBlock is also converted as global data, through its own overload.
                this.FactoryForGlobalDataEOM.TryCreateGlobalData((IAufDBBlock)ident, out identData);
            }
            else if (ident is IDataTypeBlock)
            {
                IDataTypeBlock dataTypeBlock = (IDataTypeBlock)ident;
                // An empty VersionGUID selects the user type path, and any other GUID selects the
                // system type path. A data type block with VersionGUID equal to Guid.Empty becomes
                // user type data; one with a non-empty GUID becomes system type data.
                if (System.Object.Equals(dataTypeBlock.VersionGUID, Guid.Empty))
                {
                    this.FactoryForUserTypeDataEOM.TryCreateUserTypeDataEOM(dataTypeBlock, out identData);
                }
                else
                {
                    this.FactoryForSystemTypeDataEOM.TryCreateSystemTypeDataEOM(dataTypeBlock, out identData);
                }
            }
            else if (ident is ITypeOperand)
            {
                // Among type operands, only an IFBTBlock becomes system type data; every other
                // ITypeOperand is converted as global data.
                if (ident is IFBTBlock)
                {
                    this.FactoryForSystemTypeDataEOM.TryCreateSystemTypeDataEOM((IFBTBlock)ident, out identData);
                }
                else
                {
                    this.FactoryForGlobalDataEOM.TryCreateGlobalData((ITypeOperand)ident, out identData);
                }
            }
            else if (ident is IIndirectDBAccess)
            {
                // Indirect DB accesses are converted with the indirect factory; these are not
                // tried until every branch above has failed.
                this.FactoryForIndirectDataEOM.TryCreateIndirectAccessData((IIndirectDBAccess)ident, out identData);
            }
            else if (ident is IReferenceOperand)
            {
                // A reference operand is converted here; any nested ident it contains can come
                // back through the cached delegate.
                this.FactoryForReferenceDataEOM.TryCreateReferenceData((IReferenceOperand)ident, out identData);
            }
            else if (ident is IExpression)
            {
                // Expressions are the last interface-based case before the state-flag fallback
                // below.
                this.FactoryForExpressionDataEOM.TryCreateExpressionData((IExpression)ident, out identData);
            }
            else if (ident != null && ((long)(IdentState.IDENT_LIB) == ((long)ident.IdentState & (long)(IdentState.IDENT_LIB))))
            {
                this.FactoryForGlobalDataEOM.TryCreateGlobalData(ident, out identData);
            }
            else
            {
                // An ident that matches no branch raises an exception instead of returning false,
                // so callers see false only when a sub-factory leaves identData null.
                throw new IdentDataEOMException("Unhandled ident type '" + ident.GetType().FullName + "' in FactoryForIdentDataEOM.");
            }
            // True exactly when the chosen sub-factory produced data.
            return identData != null;
        }
    }
}
