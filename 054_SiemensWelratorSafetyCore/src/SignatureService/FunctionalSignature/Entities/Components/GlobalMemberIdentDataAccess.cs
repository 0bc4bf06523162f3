/*
 * Builds identity values and type names for the functional signature, one class per kind of
 * identifier: global DB members, instance DB calls, block interface members, labels, library
 * blocks, library block calls and simple operand accesses. Most identity values are built by
 * creating an order-invariant CRC from the factory, feeding it identifying values and returning
 * its current value. Library blocks return an empty value, and library calls return the called
 * block's stored signature. The global and interface member classes also pick the block whose
 * interface defines the member. Outside plain mode they switch a plain source block to its coded
 * block and report a "_C" variable suffix. The global class resolves its F-module and
 * F-communication lazily and caches both results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Db;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Lib;
using Siemens.Welrator.Safety.Interface.SignatureService;
using TypeSystem = global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Global DB member access. Its identity is built from an optional driver seed, the fail-safe
    /// property identification, and then either the interface position or the variable name.
    /// </summary>
    internal class GlobalMemberIdentDataAccess : DbMemberIdentDataAccess, IGlobalDbMemberIdentDataAccess
    {
        /// <summary>
        /// This flag separates "not yet resolved" from "resolved with no module found", so
        /// ResolveFModule runs at most once per instance even when it leaves m_ResolvedFModule
        /// null.
        /// </summary>
        private bool m_FModuleResolved;
        private IFModule m_ResolvedFModule;

        /// <summary>
        /// This flag plays the same role for ResolveFCommunication, caching a null result as well
        /// as a found communication.
        /// </summary>
        private bool m_CommunicationResolved;
        private IFCommunication m_ResolvedFCommunication;

        private readonly IGlobalDriverAccessModeCalculator m_DriverAccessModeCalculator;
        private readonly IDbIdentificationAccessProvider m_IdentificationAccessProvider;   

        public GlobalMemberIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IIdentWrapper identWrapper,
            bool isPlain,
            IGlobalDriverAccessModeCalculator driverAccessModeCalculator,
            IDbIdentificationAccessProvider identificationAccessProvider)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
            // Both collaborators are required here, and a null argument throws at construction
            // instead of failing later inside FETypeName or GetIdentityValue.
            m_DriverAccessModeCalculator = driverAccessModeCalculator ?? throw new ArgumentNullException("driverAccessModeCalculator");
            m_IdentificationAccessProvider = identificationAccessProvider ?? throw new ArgumentNullException("identificationAccessProvider");
        }

        public override string GetDbName()
        {
            return IdentWrapper.DataBlockBase.Name;
        }

        public override string GetMemberName()
        {
            // This direct cast throws InvalidCastException if the wrapper is not an
            // IGlobalAccessWrapper.
            return ((IGlobalAccessWrapper)IdentWrapper).MemberName;
        }

        public override IFSignatureValue GetInterfacePosition(ref IFSignatureCrc crc)
        {
            return CalculateInterfacePositionValue(ref crc);
        }

        public override bool IsMultiInstAccess
        {
            // An access counts as multi-instance when the wrapper reports KindStart among its
            // ident kinds. That choice changes how GetMemberNames builds the names.
            get { return IdentWrapper.IsAnyKindContaining(IdentKind.KindStart); }
        }

        private bool IsUDTAccess
        {
            get { return ((IGlobalAccessWrapper)IdentWrapper).IsUdtAccess; }
        }

        public override bool IsGlobal
        {
            get { return true; }
        }

        public override string FETypeName
        {
            get
            {
                // If the identification provider treats the data block as relevant, its type
                // identity is used. Otherwise the plain DB name is used.
                var dataBlockBase = IdentWrapper.DataBlockBase;
                if (m_IdentificationAccessProvider.IsRelevant(dataBlockBase))
                {
                    return m_IdentificationAccessProvider.GetIdentityForType(dataBlockBase);
                }

                return GetDbName();
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            // The driver seed is fed first and only for fail-safe accesses the calculator treats
            // as relevant. The fail-safe property identification is always fed. Fail-safe accesses
            // then add the interface position, and standard accesses add the variable name
            // instead.
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            if (IsFailSafe && m_DriverAccessModeCalculator.IsRelevantAccess(this))
            {
                crc.CalcFuncSigCRC_NextValue(m_DriverAccessModeCalculator.GetCrcSeedSupportedValue(this));
            }
            crc.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            if (IsFailSafe)
            {
                // The return value is discarded. The identity is read from crc afterwards, which
                // is passed by reference into the position calculation.
                GetInterfacePosition(ref crc);
            }
            else
            {
                crc.CalcFuncSigCRC_NextValue(VariableName);
            }
            return crc.CurrentValue;
        }

        public IOfflineBlockBase GetBlock()
        {
            // With a data member, the block comes from the compiled interface member. The as cast
            // yields null if that block is not an IFBlock. Without a data member, the DB itself is
            // returned.
            if (HasDataMember)
            {
                return CompileInterfaceMember.Block as IFBlock;
            }

            return IdentWrapper.DataBlockBase;
        }

        public bool TryGetAccessedFPeriphyOverDb(out IFModule resolvedFModule)
        {
            // The first call resolves and caches the module. Later calls return the cache, so a
            // null result is not retried. The out value is null and the result false when no
            // module was found.
            if (!m_FModuleResolved)
            {
                m_FModuleResolved = true;
                ResolveFModule();
            }

            resolvedFModule = m_ResolvedFModule;
            return m_ResolvedFModule != null;
        }

        public bool TryGetAccessedFCommunicationOverDb(out IFCommunication fCommunication)
        {
            // This uses the same lazy, resolve-once pattern as TryGetAccessedFPeriphyOverDb, here
            // for the F-communication.
            if (!m_CommunicationResolved)
            {
                m_CommunicationResolved = true;
                ResolveFCommunication();
            }

            fCommunication = m_ResolvedFCommunication;
            return m_ResolvedFCommunication != null;
        }

        protected override IList<string> GetMemberNames(string varSuffix)
        {
            IList<string> memberNames = new List<string>();
            // For multi-instance or UDT access, the first path element is dropped and each
            // remaining element gets the suffix. For example, path names "A", "B", "C" with suffix
            // "_C" give "B_C" and "C_C". Otherwise a single entry is returned: the member name
            // plus the suffix.
            if (IsMultiInstAccess || IsUDTAccess)
            {
                var singlePathNames = GetSinglePathNames().Skip(1);
                foreach (string singlePathName in singlePathNames)
                {
                    memberNames.Add(singlePathName + varSuffix);
                }
            }
            else
            {
                memberNames.Add(GetMemberName() + varSuffix);
            }

            return memberNames;
        }

        protected override IOfflineBlockBase GetBlockWithInterface(out string variableSuffix)
        {
            variableSuffix = string.Empty;

            IOfflineBlockBase blockWithInterface;
            // A data member's block wins over the wrapper's DB. If that block is not an IFBlock,
            // the method returns null with an empty suffix.
            if (HasDataMember)
            {
                blockWithInterface = CompileInterfaceMember.Block as IFBlock;
            }
            else
            {
                blockWithInterface = IdentWrapper.DataBlockBase;
            }

            if (blockWithInterface != null)
            {
                // In plain mode, or for a block that is not an IFBlock, the chosen block is
                // returned unchanged with an empty suffix.
                if (!IsPlain && blockWithInterface is IFBlock)
                {
                    var fBlockExtension = ((IFBlock)blockWithInterface).FBlockExtension;
                    // if not plain and plain source block, redirect to coded block
                    if (fBlockExtension is IFPlainSourceBlock plainBlock && plainBlock.HasCodedBlock)
                    {
                        blockWithInterface = plainBlock.CodedBlock.FBlock;
                        // The extension is read again so that the suffix check below looks at the
                        // coded block, not the plain source block it replaced.
                        fBlockExtension = ((IFBlock)blockWithInterface).FBlockExtension;
                    }
                    // A coded system block, coded instance DB or coded DB sets the "_C" suffix.
                    // Any other extension leaves the suffix empty.
                    if (fBlockExtension is IFCodedSystemBlock
                            || fBlockExtension is IFCodedSystemInstanceDb
                            || fBlockExtension is IFCodedSystemDb) {
                        variableSuffix = "_C";
                    }
                }

                return blockWithInterface;
            }

            return null;
        }

        private IEnumerable<string> GetSinglePathNames()
        {
            return ((IGlobalAccessWrapper)IdentWrapper).GetSinglePathNames();
        }

        private void ResolveFModule()
        {
            // The module is resolved only for global, fail-safe accesses whose kinds include
            // KindDb or KindStatic. In every other case m_ResolvedFModule stays null.
            if (IsGlobalAccess && IsFailSafe && IdentWrapper.IsAnyKindContaining(IdentKind.KindDb, IdentKind.KindStatic))
            {
                // Each as step yields null on mismatch, so this test fails unless the DB is an
                // instance DB whose extension is a driver instance. The module is then read
                // through that instance's cover concept.
                if ((((IdentWrapper.DataBlockBase as IFInstanceDataBlock)?.FBlockExtension as IDriverInstance) is IDriverInstance driverInstance))
                {
                    m_ResolvedFModule = driverInstance.GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
                }
            }
        }

        private void ResolveFCommunication()
        {
            // This uses the same preconditions as ResolveFModule, but requires the instance DB
            // extension to be a communication cover instance.
            if (IsGlobalAccess && IsFailSafe && IdentWrapper.IsAnyKindContaining(IdentKind.KindDb, IdentKind.KindStatic))
            {
                if ((((IdentWrapper.DataBlockBase as IFInstanceDataBlock)?.FBlockExtension as ICommunicationCoverInstance) is ICommunicationCoverInstance communicationInstance))
                {
                    m_ResolvedFCommunication = communicationInstance.FCommunication;
                }
            }
        }
    }
    /// <summary>
    /// Instance DB call access. Its identity is the fail-safe property identification followed by
    /// the cleaned-up DB name.
    /// </summary>
    internal class InstanceDBCallIdentDataAccess : BaseIdentDataAccess, IInstanceDBCallIdentDataAccess
    {
        public InstanceDBCallIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            ICalledInstanceInfo identWrapper,
            bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public string GetDbName()
        {
            // Global calls return the wrapper name unchanged. For multi-instance calls, plain mode
            // first strips leading '#' characters, and then quotes are trimmed at both ends. For
            // example, "#\"inst\"" becomes "inst" in plain mode. Outside plain mode it becomes
            // "#\"inst" because the leading '#' stops the front quote from being trimmed.
            string instanceDBName = IdentWrapper.Name;
            if (IsMultiInstAccess)
            {
                instanceDBName = IsPlain ? instanceDBName.TrimStart('#') : instanceDBName;
                return instanceDBName.Trim('"');
            }

            return instanceDBName;
        }

        public bool IsMultiInstAccess
        {
            get {return ((ICalledInstanceInfo)IdentWrapper).IsMultiInstance;}
        }

        public override bool IsGlobalAccess
        {
            // A call counts as global exactly when it is not a multi-instance call.
            get { return !IsMultiInstAccess; }
        }

        public override string FETypeName
        {
            get { return IdentNameFormatter.GetCleanName(GetDbName()); }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            crc.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            crc.CalcFuncSigCRC_NextValue(GetDbName());
            return crc.CurrentValue;
        }
    }
    /// <summary>
    /// Block interface member access. It is always fail-safe and never global, and its identity is
    /// the fail-safe property identification followed by the interface position.
    /// </summary>
    internal class InterfaceMemberIdentDataAccess : DbMemberIdentDataAccess
    {
        public InterfaceMemberIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IIdentWrapper identWrapper,
            bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public override string GetDbName()
        {
            // For multi-instance access, the DB name is the first single-path name. Otherwise it
            // is the DbName of the interface wrapper.
            if (IsMultiInstAccess)
            {
                return MultiInstanceName;
            }

            return ((IInterfaceAccessWrapper) IdentWrapper).DbName;
        }

        public override string GetMemberName()
        {
            return ((IInterfaceAccessWrapper) IdentWrapper).MemberName;
        }

        public override IFSignatureValue GetInterfacePosition(ref IFSignatureCrc crc)
        {
            return CalculateInterfacePositionValue(ref crc);
        }

        public override bool IsMultiInstAccess
        {
            get { return IdentWrapper.IsAnyKindContaining(IdentKind.KindStart); }
        }

        private bool IsUDTAccess
        {
            get { return ((IInterfaceAccessWrapper)IdentWrapper).IsUdtAccess; }
        }

        public override bool IsGlobal
        {
            get { return false; }
        }

        public override bool IsFailSafe
        {
            get { return true; }
        }

        public override string FETypeName
        {
            get { return GetDbName(); }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            crc.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            // As in the global class, only the CRC fed by reference counts toward the result, and
            // the returned position value is ignored.
            GetInterfacePosition(ref crc);
            return crc.CurrentValue;
        }

        protected override IList<string> GetMemberNames(string varSuffix)
        {
            IList<string> memberNames = new List<string>();
            // Unlike the global class, no path element is dropped here. Path names "A" and "B"
            // with suffix "_C" give "A_C" and "B_C".
            if (IsMultiInstAccess || IsUDTAccess)
            {
                IEnumerable<string> singlePathNames = GetSinglePathNames();
                foreach (string singlePathName in singlePathNames)
                {
                    memberNames.Add(singlePathName + varSuffix);
                }
            }
            else
            {
                memberNames.Add(GetMemberName() + varSuffix);
            }

            return memberNames;
        }

        protected override IOfflineBlockBase GetBlockWithInterface(out string variableSuffix)
        {
            variableSuffix = string.Empty;

            // The search starts from the wrapper's parent block. A data member replaces it even
            // when the member's block is not an IFBlock, and the method then returns null.
            IFBlock blockWithInterface = IdentWrapper.BlockParent as IFBlock;
            if (HasDataMember)
            {
                blockWithInterface = CompileInterfaceMember.Block as IFBlock;
            }

            if (blockWithInterface != null)
            {
                if (!IsPlain)
                {
                    // if not plain source block, redirect to coded block
                    if (blockWithInterface.FBlockExtension is IFPlainSourceBlock plainBlock && plainBlock.HasCodedBlock)
                    {
                        // This cast relies on the plain source block also being an
                        // IFPlainBlock<IFCodedSystemBlock>. Otherwise it throws
                        // InvalidCastException.
                        blockWithInterface = ((IFPlainBlock<IFCodedSystemBlock>)plainBlock).CodedBlock.FBlock;
                    }
                    // Only coded system blocks and coded system instance DBs set the "_C" suffix
                    // here. The global class also accepts coded system DBs.
                    if (blockWithInterface.FBlockExtension is IFCodedSystemBlock
                            || blockWithInterface.FBlockExtension is IFCodedSystemInstanceDb)
                    {
                        variableSuffix = "_C";
                    }
                }
                return blockWithInterface;
            }

            return null;
        }

        private string MultiInstanceName
        {
            get
            {
                if (IsMultiInstAccess)
                {
                    // First() throws if the wrapper yields no path names. GetDbName reaches this
                    // property only after checking IsMultiInstAccess.
                    return GetSinglePathNames().First();
                }
                else
                {
                    throw new InvalidOperationException("Tried to evtalin multiinstance, but this instance is not of type multiinstance.");
                }
            }
        }

        private IEnumerable<string> GetSinglePathNames()
        {
            return ((IInterfaceAccessWrapper)IdentWrapper).GetSinglePathNames();
        }
    }
    /// <summary>
    /// Label access. Both the identity and the type name come only from the variable name.
    /// </summary>
    internal class LabelIdentDataAccess : BaseIdentDataAccess
    {
        public LabelIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IIdentWrapper identWrapper,
            bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            crc.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);
            return crc.CurrentValue;
        }

        public override string FETypeName
        {
            get { return IdentWrapper.VariableName; }
        }
    }
    /// <summary>
    /// Library block access. It contributes an empty signature value and exposes the library
    /// version GUID through an explicit interface member.
    /// </summary>
    internal class LibBlockIdentDataAccess : BaseIdentDataAccess, ILibElementGUIDProvider
    {
        private string GetBlockName()
        {
            return ((ILibBlockIdentWrapper) IdentWrapper).BlockName;
        }

        public LibBlockIdentDataAccess(
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            ILibBlockIdentWrapper identWrapper,
            bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        string ILibElementGUIDProvider.GetVersionGuid()
        {
            // The GUID is returned in its default string form.
            return ((ILibBlockIdentWrapper)IdentWrapper).VersionGuid.ToString();
        }

        public override string FETypeName
        {
            get 
            { 
                return IdentNameFormatter.GetCleanName(GetBlockName()); 
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            return FSignatureFactory.GetEmptySignatureValue();
        }
    }
    /// <summary>
    /// Library block call access. Its identity is the called block's stored functional signature
    /// rather than a CRC built here.
    /// </summary>
    internal class LibCallIdentDataAccess : BaseIdentDataAccess, ICallIdentDataAccess, ILibElementGUIDProvider
    {
        public bool IsPlainFBCall
        {
            // The call counts as a plain FB call exactly when the called block's type is BlockFB.
            get { return (CalledBlock.BlockType == TypeSystem.BlockClass.BlockFB); }
        }

        public LibCallIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            ILibBlockCallWrapper identWrapper,
            bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }
        public string GetBlockName()
        {
            return CalledBlock.BlockName;
        }

        public IOfflineBlockBase CalledBlock
        {
            get
            {
                // Nothing is cached here. Each read of CalledBlock calls GetCalledBlock again, and
                // GetBlockName, IsPlainFBCall, GetIdentityValue and VariableName all read it.
                return GetCalledBlock();
            }
        }

        string ILibElementGUIDProvider.GetVersionGuid()
        {
            return ((ILibBlockCallWrapper) IdentWrapper).VersionGuid.ToString();
        }

        public override string FETypeName
        {
            get 
            {
                return IdentNameFormatter.GetCleanName(GetBlockName());;
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            // The value is read from the called block's signature supplement, so it depends on
            // that supplement being present on the block.
            return CalledBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature;
        }

        public override string VariableName
        {
            get
            {
                // The variable name is the unique library part name from the called block's
                // library extension, not the wrapper's variable name.
                return CalledBlock.GetBlockExtension<ILibraryBlock>().UniqueLibraryPartName;
            }
        }

        public override TypeSystem.TypeClass OperandType
        {
            get
            {
                // Every library call reports BlockFB as its operand type, whatever kind of block
                // is called.
                return TypeSystem.TypeClass.BlockFB;
            }
        }
    }
    internal class LibElementGuidExtractor : ILibElementGuidExtractor
    {
        /// <summary>
        /// Reads the version GUID from the library extension of the given F-block.
        /// </summary>
        public virtual Guid GetVersionGuidOfLibraryBlock(IFBlock libraryBlock)
        {
            return libraryBlock.GetFBlockExtension<IFLibraryBlock>().VersionGuid;
        }
    }
    /// <summary>
    /// Simple operand access, such as a direct address. The identity depends on whether the access
    /// targets F-periphery, standard data or neither.
    /// </summary>
    internal class SimpleAccessIdentDataAccess : BaseIdentDataAccess, ISimpleAccessIdentDataAccess
    {
        private readonly IPeripheryIdentificationAccessor m_PeripheryIdentificationAccessor;

        public SimpleAccessIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IIdentWrapper identWrapper, IPeripheryIdentificationAccessor peripheryIdentificationAccessor, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
            m_PeripheryIdentificationAccessor = peripheryIdentificationAccessor;
        }

        public bool IsFPeriphery
        {
            // Whether the access is F-periphery is decided by the periphery accessor on every
            // read, not stored.
            get { return m_PeripheryIdentificationAccessor.IsFPeriphery(this); }
        }

        public uint AbsOffset
        {
            get { return SimpleAccessWrapper.AbsOffset; }
        }

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange Range
        {
            get { return SimpleAccessWrapper.Range; }
        }

        public string AbsDispString
        {
            get { return SimpleAccessWrapper.AbsDispString; }
        }

        public ISimpleAccessWrapper SimpleAccessWrapper
        {
            // This cast throws InvalidCastException if the wrapper is not an ISimpleAccessWrapper.
            // It is used by AbsOffset, Range and AbsDispString.
            get { return (ISimpleAccessWrapper)IdentWrapper; }
        }

        public IFModule UsedFModule
        {
            get
            {
                // Callers must check IsFPeriphery first. Otherwise this throws
                // FunctionalSignatureException instead of returning null.
                if (!IsFPeriphery)
                {
                    throw new FunctionalSignatureException("Tried to get the used fmodule of a non failsafe identdataaccess. Check 'IsFPeriphery' prior to call this property.");
                }
                return m_PeripheryIdentificationAccessor.GetFModule(this);
            }
        }

        public override string FETypeName
        {
            get { return IdentWrapper.VariableName; }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            // The cases are checked in order. F-periphery uses only the periphery identification.
            // A standard access uses the variable name plus either the address identification (for
            // simple data access) or the absolute display string. A fail-safe access that is not
            // F-periphery has no strategy and throws.
            if (IsFPeriphery)
            {
                crc.CalcFuncSigCRC_NextValue(m_PeripheryIdentificationAccessor.GetPeripheryIdentification(this));
            }
            else if (!IsFailSafe)
            {
                crc.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);
                if (IsSimpleAccess && IsDataAccess)
                {
                    crc.CalcFuncSigCRC_NextValue(m_PeripheryIdentificationAccessor.GetAddressIdentification(this));
                }
                else
                {
                    crc.CalcFuncSigCRC_NextValue(this.AbsDispString);
                }
            }
            else
            {
                throw new InvalidOperationException("We don't have an identity determination strategy for this ident " + AbsDispString);
            }

            // Unlike the other classes, this one finishes the CRC with CalcFuncSigCRC_End(false)
            // instead of reading CurrentValue.
            return crc.CalcFuncSigCRC_End(false);
        }
    }
}
