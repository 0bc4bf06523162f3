/*
 * Computes functional-signature identities for member accesses through global data blocks and
 * through block interfaces, and for calls through instance data blocks. The abstract base finds
 * the block that holds the interface and asks the derived class for member names. It then CRCs the
 * Data1 and Data2 of each matching member definition into an interface position value, which each
 * derived class caches after the first request. Non-plain accesses may switch to the coded block
 * and then append "_C" to every looked-up name. Global member accesses also resolve, once, the
 * F-module behind a driver instance data block.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal abstract class DbMemberIdentDataAccess : BaseIdentDataAccess, IDbMemberIdentDataAccess
    {
        /// <summary>
        /// Cached interface position. It starts as the empty signature value and is replaced on the
        /// first GetInterfacePosition call of a derived class, guarded by m_PositionCalculated.
        /// </summary>
        protected IFSignatureValue m_PositionValue;
        protected bool m_PositionCalculated;

        public abstract string GetDbName();

        public abstract string GetMemberName();

        public abstract IFSignatureValue GetInterfacePosition();

        public abstract bool IsMultiInstAccess { get; }

        public abstract bool IsGlobal { get; }

        /// <summary>
        /// Returns the block whose compile interface holds the member, or null. Sets varSuffix to
        /// the text appended to each member name before lookup.
        /// </summary>
        protected abstract IOfflineBlockBase GetBlockWithInterface(out string varSuffix);

        /// <summary>
        /// Returns the empty signature value when no block is found. Otherwise the CRC covers Data1
        /// then Data2 of every member definition found for the suffixed names. With no matches it
        /// returns the CurrentValue of a CRC that was fed nothing.
        /// </summary>
        protected IFSignatureValue CalculateInterfacePositionValue()
        {
            var varSuffix = string.Empty;
            var block = GetBlockWithInterface(out varSuffix);
            if (block != null)
            {
                var names = GetMemberNames(varSuffix);
                // The factory's block interface accessor resolves the names against the block's
                // CompileInterface. The order of the returned definitions sets the order of the
                // CRC feeds.
                var members = m_FunctionalSignatureBlFactory.GetBlockInterfaceAccessor().GetMemberDefinitionsByNames(block.CompileInterface, names);
                IFSignatureCrc fsigInterface = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
                foreach (InterfaceMemberDefinition member in members)
                {
                    fsigInterface.CalcFuncSigCRC_NextValue(member.Data1);
                    fsigInterface.CalcFuncSigCRC_NextValue(member.Data2);
                }
                return fsigInterface.CurrentValue;
            }

            return FSignatureFactory.GetEmptySignatureValue();
        }

        protected abstract System.Collections.Generic.IList<string> GetMemberNames(string varSuffix);

        protected DbMemberIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
          : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
            m_PositionValue = FSignatureFactory.GetEmptySignatureValue();
        }
    }

    internal partial class GlobalMemberIdentDataAccess : DbMemberIdentDataAccess, IGlobalDbMemberIdentDataAccess
    {
        /// <summary>
        /// Set before ResolveFModule runs, so resolution happens at most once per instance.
        /// m_ResolvedFModule stays null when nothing is found.
        /// </summary>
        private bool m_FModuleResolved;
        private IFModule m_ResolvedFModule;

        private readonly Calculation.LibAccess.IGlobalDriverAccessModeCalculator m_DriverAccessModeCalculator;

        public GlobalMemberIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain, Calculation.LibAccess.IGlobalDriverAccessModeCalculator driverAccessModeCalculator)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
            m_DriverAccessModeCalculator = driverAccessModeCalculator;
        }

        public override string GetDbName()
        {
            return IdentWrapper.DataBlockBase.Name;
        }

        public override string GetMemberName()
        {
            return ((IGlobalAccessWrapper)IdentWrapper).MemberName;
        }

        /// <summary>
        /// Computes the position at first use and returns the cached value afterwards, so later
        /// changes to the wrapper or block are not reflected.
        /// </summary>
        public override IFSignatureValue GetInterfacePosition()
        {
            if (!m_PositionCalculated)
            {
                m_PositionValue = CalculateInterfacePositionValue();
                m_PositionCalculated = true;
            }
            return m_PositionValue;
        }

        public override bool IsMultiInstAccess
        {
            get { return IdentWrapper.IsAnyKindContaining(IdentKind.MultiInstance); }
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
            get { return GetDbName(); }
        }

        /// <summary>
        /// Feeds the CRC in this order. First comes the driver CRC seed value, only when the access
        /// is fail-safe and the calculator deems it relevant. Then comes the fail-safe property
        /// identification. Last comes the interface position for a fail-safe access, or the
        /// variable name for a standard one. A fail-safe identity thus depends on interface member
        /// definitions, not on the name.
        /// </summary>
        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            if (IsFailSafe && m_DriverAccessModeCalculator.IsRelevantAccess(this))
            {
                fsig.CalcFuncSigCRC_NextValue(m_DriverAccessModeCalculator.GetCrcSeedSupportedValue(this));
            }

            fsig.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);

            if (IsFailSafe)
            {
                fsig.CalcFuncSigCRC_NextValue(GetInterfacePosition());
            }
            else
            {
                fsig.CalcFuncSigCRC_NextValue(VariableName);
            }
            return fsig.CurrentValue;
        }

        /// <summary>
        /// With a data member, the block comes from the compile interface member and is null when
        /// it is not an IFBlock. Otherwise it is the wrapper's data block. No coded-block switch
        /// applies here, unlike GetBlockWithInterface.
        /// </summary>
        public IOfflineBlockBase GetBlock()
        {
            if (HasDataMember)
            {
                return CompileInterfaceMember.Block as IFBlock;
            }
            else
            {
                return IdentWrapper.DataBlockBase;
            }
        }

        /// <summary>
        /// The first call resolves and caches; every call returns true exactly when a module was
        /// found. The flag is set before resolving, so an exception from ResolveFModule is not
        /// retried and later calls return false.
        /// </summary>
        public bool TryGetAccessedFPeriphyOverDb(out IFModule resolvedFModule)
        {
            if (!m_FModuleResolved)
            {
                m_FModuleResolved = true;
                ResolveFModule();
            }

            resolvedFModule = m_ResolvedFModule;
            return (resolvedFModule != null);
        }

        protected override System.Collections.Generic.IList<string> GetMemberNames(string varSuffix)
        {
            System.Collections.Generic.IList<string> names = new System.Collections.Generic.List<string>();
            // For multi-instance or UDT accesses, every path name except the first is looked up.
            // For example, path names A, B, C with suffix "_C" give B_C and C_C. Otherwise only
            // the member name is used, so x becomes x_C.
            if (IsMultiInstAccess || IsUDTAccess)
            {
                foreach (var name in GetSinglePathNames().Skip(1))
                {
                    names.Add(name + varSuffix);
                }
            }
            else
            {
                names.Add(GetMemberName() + varSuffix);
            }

            return names;
        }

        protected override IOfflineBlockBase GetBlockWithInterface(out string variableSuffix)
        {
            variableSuffix = string.Empty;
            IOfflineBlockBase block;
            if (HasDataMember)
            {
                block = CompileInterfaceMember.Block as IFBlock;
            }
            else
            {
                block = IdentWrapper.DataBlockBase;
            }

            if (block != null)
            {
                // Only non-plain calculations switch blocks: a plain-source block that has a coded
                // block is replaced by that coded block's FBlock. The suffix is then chosen from
                // the resulting block's extension.
                if (!IsPlain && block is IFBlock)
                {
                    var afblock = block as IFBlock;
                    var extension = afblock.FBlockExtension as IFPlainSourceBlock;
                    if (extension != null)
                    {
                        if (extension.HasCodedBlock)
                        {
                            afblock = extension.CodedBlock.FBlock;
                            block = afblock;
                        }
                    }

                    // The extension checked here is that of the swapped-in coded block, if any.
                    if (afblock.FBlockExtension is IFCodedSystemBlock
                        || afblock.FBlockExtension is IFCodedSystemInstanceDb
                        || afblock.FBlockExtension is IFCodedSystemDb)
                    {
                        // Coded system blocks, coded system instance DBs and coded system DBs all
                        // get "_C" on each looked-up member name.
                        variableSuffix = "_C";
                    }
                }

                return block;
            }

            return null;
        }

        private System.Collections.Generic.IEnumerable<string> GetSinglePathNames()
        {
            return ((IGlobalAccessWrapper)IdentWrapper).GetSinglePathNames();
        }

        private void ResolveFModule()
        {
            // A module is only sought for a fail-safe global access of data block or instance data
            // block kind. Its data block must also be an IFInstanceDataBlock with an
            // IDriverInstance extension. If any check fails, m_ResolvedFModule stays null.
            if (IsGlobalAccess && IsFailSafe && IdentWrapper.IsAnyKindContaining(IdentKind.DataBlock, IdentKind.InstanceDataBlock))
            {
                var dbBlock = IdentWrapper.DataBlockBase as IFInstanceDataBlock;
                if (dbBlock != null)
                {
                    var driverInstanceExt = dbBlock.FBlockExtension as IDriverInstance;
                    if (driverInstanceExt != null)
                    {
                        m_ResolvedFModule = driverInstanceExt.GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Identity of a call through an instance data block: an OrderInvariant CRC over the fail-safe
    /// property identification and the DB name. A call that is not multi-instance counts as a
    /// global access.
    /// </summary>
    internal class InstanceDBCallIdentDataAccess : BaseIdentDataAccess, IInstanceDBCallIdentDataAccess
    {
        public InstanceDBCallIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ICalledInstanceInfo identWrapper, bool isPlain)
          : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public string GetDbName()
        {
            if (IsMultiInstAccess)
            {
                // Multi-instance names lose all leading '#' and then any surrounding double
                // quotes, so #"Inst" becomes Inst. Global instance DB names are returned
                // unchanged.
                return IdentWrapper.Name.TrimStart('#').Trim('"');
            }
            else
            {
                return IdentWrapper.Name;
            }
        }

        public bool IsMultiInstAccess
        {
            get
            {
                return ((ICalledInstanceInfo)IdentWrapper).IsMultiInstance;
            }
        }

        public override bool IsGlobalAccess
        {
            get { return !IsMultiInstAccess; }
        }

        public override string FETypeName
        {
            get
            {
                return IdentNameFormatter.GetCleanName(GetDbName());
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            fsig.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            fsig.CalcFuncSigCRC_NextValue(GetDbName());
            return fsig.CurrentValue;
        }
    }

    internal partial class InterfaceMemberIdentDataAccess : DbMemberIdentDataAccess
    {
        public InterfaceMemberIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        public override string GetDbName()
        {
            // A multi-instance access is named after its instance; any other after the block of the interface.
            if (IsMultiInstAccess)
            {
                return MultiInstanceName;
            }
            return ((IInterfaceAccessWrapper)IdentWrapper).DbName;
        }

        public override string GetMemberName()
        {
            return ((IInterfaceAccessWrapper)IdentWrapper).MemberName;
        }

        public override IFSignatureValue GetInterfacePosition()
        {
            if (!m_PositionCalculated)
            {
                m_PositionValue = CalculateInterfacePositionValue();
                m_PositionCalculated = true;
            }
            return m_PositionValue;
        }

        public override bool IsMultiInstAccess
        {
            get { return IdentWrapper.IsAnyKindContaining(IdentKind.MultiInstance); }
        }

        private bool IsUDTAccess
        {
            get { return ((IInterfaceAccessWrapper)IdentWrapper).IsUdtAccess; }
        }

        public override bool IsGlobal
        {
            get { return false; }
        }

        /// <summary>
        /// Interface member accesses always count as fail-safe, so their identity always uses the
        /// interface position.
        /// </summary>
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
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            fsig.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            fsig.CalcFuncSigCRC_NextValue(GetInterfacePosition());
            return fsig.CurrentValue;
        }

        protected override System.Collections.Generic.IList<string> GetMemberNames(string varSuffix)
        {
            System.Collections.Generic.IList<string> names = new System.Collections.Generic.List<string>();
            if (IsMultiInstAccess || IsUDTAccess)
            {
                // Unlike the global variant, every path name is looked up, including the first;
                // for example, A and B with no suffix give A and B.
                foreach (var name in GetSinglePathNames())
                {
                    names.Add(name + varSuffix);
                }
            }
            else
            {
                names.Add(GetMemberName() + varSuffix);
            }

            return names;
        }

        protected override IOfflineBlockBase GetBlockWithInterface(out string variableSuffix)
        {
            variableSuffix = string.Empty;
            // Defaults to the enclosing block as an IFBlock. A data member's compile interface
            // block overrides it, even when that block is not an IFBlock and the cast yields null.
            var block = IdentWrapper.BlockParent as IFBlock;
            if (HasDataMember)
            {
                block = CompileInterfaceMember.Block as IFBlock;
            }

            if (block != null)
            {
                // Applies the same non-plain switch as the global variant, but here only coded
                // system blocks and coded system instance DBs get the "_C" suffix.
                if (!IsPlain)
                {
                    var extension = block.FBlockExtension as IFPlainSourceBlock;
                    if (extension != null)
                    {
                        if (extension.HasCodedBlock)
                        {
                            block = extension.CodedBlock.FBlock;
                        }
                    }

                    if (block.FBlockExtension is IFCodedSystemBlock || block.FBlockExtension is IFCodedSystemInstanceDb)
                    {
                        variableSuffix = "_C";
                    }
                }

                return block;
            }

            return null;
        }

        private System.Collections.Generic.IEnumerable<string> GetSinglePathNames()
        {
            return ((IInterfaceAccessWrapper)IdentWrapper).GetSinglePathNames();
        }

        /// <summary>
        /// Gives the first path name of a multi-instance access and throws
        /// InvalidOperationException otherwise. GetDbName avoids the throw by checking
        /// IsMultiInstAccess first.
        /// </summary>
        private string MultiInstanceName
        {
            get
            {
                if (IsMultiInstAccess)
                {
                    return GetSinglePathNames().First();
                }
                throw new System.InvalidOperationException("Tried to evtalin multiinstance, but this instance is not of type multiinstance.");
            }
        }
    }
}
