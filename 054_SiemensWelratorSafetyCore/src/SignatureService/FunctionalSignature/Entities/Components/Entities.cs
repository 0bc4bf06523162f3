using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

using Siemens.Welrator.IdentManager;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Base class for all identifier data access.
    /// </summary>
    internal abstract class BaseIdentDataAccess : IIdentDataAccess, IDebugDataProvider
    {
        /// <summary>
        /// IdentWrapper from Safety Adapter
        /// This class provides safety specific access to identifiers used in code
        /// and accessed via implementation of interface IProgramFlowEntry
        /// </summary>
        public IIdentWrapper IdentWrapper { get; }

        /// <summary>
        /// Resolved through the BL factory on every access, not cached.
        /// </summary>
        protected IFSignatureFactory FSignatureFactory => m_FunctionalSignatureBlFactory.GetFSignatureFactory();

        /// <inheritdoc/>
        public ICompileInterfaceMember CompileInterfaceMember { get; set; }

        /// <inheritdoc/>
        public bool HasDataMember => CompileInterfaceMember != null;

        /// <summary>
        /// When set, CommonOperandType passes no ident data type to the data type mapper.
        /// </summary>
        protected bool IsPlain { get; }
        protected readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;

        /// <inheritdoc/>
        public virtual string VariableName => IdentWrapper.VariableName;

        /// <inheritdoc/>
        public virtual bool IsFailSafe => IdentWrapper.IsFailSafe;

        /// <inheritdoc/>
        public virtual bool IsDataAccess => IdentWrapper.IsAnyKindContaining(IdentKind.DataAccess);

        /// <inheritdoc/>
        public virtual bool IsGlobalAccess => IdentWrapper.IsAnyKindContaining(IdentKind.GlobalAccess);

        /// <inheritdoc/>
        public virtual bool IsInterfaceAccess => IdentWrapper.IsAnyKindContaining(IdentKind.InterfaceAccess);

        /// <inheritdoc/>
        public virtual bool IsDBBlockAccess => IdentWrapper.IsAnyKindContaining(IdentKind.DBBlockAccess);

        /// <inheritdoc/>
        public virtual bool IsSimpleAccess => IdentWrapper.IsAnyKindContaining(IdentKind.SimpleAccess);

        /// <inheritdoc/>
        public virtual bool IsConstant => IdentWrapper.IsAnyKindContaining(IdentKind.Constant);

        /// <inheritdoc/>
        public bool HasUdt => IdentWrapper.HasUdt;

        /// <inheritdoc/>
        public IUdt Udt => IdentWrapper.Udt;

        /// <inheritdoc/>
        public virtual TypeClass OperandType
        {
            get
            {
                // The member's type data takes precedence; the cast assumes every
                // CompileInterfaceMember set here also implements IInterfaceMember.
                if (HasDataMember)
                {
                    // first try to get OperandType from IInterfaceMember
                    return CompileInterfaceMember.TypeData.OperandType;
                }

                // finally try to get OperandType from the ident wrapper
                return IdentWrapper.OperandType;
            }
        }

        /// <inheritdoc/>
        public uint CommonOperandType
        {
            get
            {
                var dataTypeMapper = m_FunctionalSignatureBlFactory.GetDataTypeMapper();
                var operandType = OperandType;
                var isPlain = IsPlain;
                // Plain idents pass null, so the mapper relies only on OperandType.
                var identDataType = IsPlain ? (TypeClass?)null : IdentWrapper.OperandType;
                return dataTypeMapper.GetCommonDataTypeIdentifier(operandType, isPlain, identDataType);
            }
        }

        protected BaseIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
        {
            // Both dependencies are required; null throws at construction and not later on first
            // use.
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            IdentWrapper = identWrapper ?? throw new ArgumentNullException(nameof(identWrapper));
            IsPlain = isPlain;
        }

        public abstract string FETypeName { get; }

        public abstract IFSignatureValue GetIdentityValue();

        /// <inheritdoc/>
        public virtual IDebugInfoData GetDebugInfo()
        {
            return DebugInfoData.Empty;
        }

        /// <summary>
        /// get the property identification for Fail-Safe idents
        /// </summary>
        protected uint FailSafePropertyIdentification => IsFailSafe ? (uint)48673 : 1;

        /// <summary>
        /// get the block object of a called block
        /// </summary>
        protected IOfflineBlockBase GetCalledBlock()
        {
            // Offline block idents supply the block directly; anything else is cast to
            // ICodeBlockCallWrapper and throws InvalidCastException if it is neither.
            var offlineBlockIdent = IdentWrapper as IOfflineBlockIdentWrapper;
            if (offlineBlockIdent != null)
            {
                return offlineBlockIdent.OfflineBlock;
            }

            return ((ICodeBlockCallWrapper)IdentWrapper).CodeBlock;
        }
    }

    /// <summary>
    /// Class provides a way to identify constant operands in functional signature.
    /// </summary>
    internal class ConstantIdentDataAccess : BaseIdentDataAccess
    {
        public ConstantIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain) { }

        /// <summary>
        /// Constant Display value:
        /// Constants are always declared inline in code. It takes typically the form of
        /// Literal§_Literal§_Literal§_ConstName§_Literal former is a one of String / Bool / Int / Real and the latter is a literal.
        /// Constant names can be changed and they don´t have any effect on applicaton behavior.
        /// Since it is possible that changes of the display of this item may occur in code independently this method
        /// returns a fixed value insted of the verbose display value.
        /// </summary>
        public override string VariableName
        {
            get
            {
                // Built from the constant's string value, so renaming a named constant does not
                // change this name.
                return "Const§_" + ((IConstantWrapper)IdentWrapper).StringValue;
            }
        }

        /// <inheritdoc/>
        public override IFSignatureValue GetIdentityValue()
        {
            // Order: fail-safe marker, then value, then the named ident's display if present;
            // changing this order changes every constant's signature.
            IFSignatureCrc crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            crc.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            crc.CalcFuncSigCRC_NextValue(((IConstantWrapper)IdentWrapper).StringValue);
            if (IdentWrapper.IecplIdent is INamedValueIdent namedValueIdent)
            {
                // For named constants the displayed ident also enters the CRC, in addition to the
                // value.
                crc.CalcFuncSigCRC_NextValue(((IIdent)namedValueIdent).Display());
            }

            return crc.CurrentValue;
        }

        /// <inheritdoc/>
        public override string FETypeName => "Const§_" + ((IConstantWrapper)IdentWrapper).StringValue;
    }

    /// <summary>
    /// Access to global data block
    /// </summary>
    internal partial class DbBlockIdentDataAccess : BaseIdentDataAccess, IDbAccessIdentDataAccess
    {
        public DbBlockIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain) { }

        /// <inheritdoc/>
        public override string FETypeName => IdentNameFormatter.GetCleanName(GetBlockName());

        /// <inheritdoc/>
        public override IFSignatureValue GetIdentityValue()
        {
            // The identity depends only on the fail-safe flag and the block name, so renaming the
            // block changes the signature.
            var crc = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            crc.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            crc.CalcFuncSigCRC_NextValue(GetBlockName());
            return crc.CurrentValue;
        }

        /// <summary>
        /// The name of the whole data block accessed: the ident's name, as for an instance data block's access.
        /// </summary>
        private string GetBlockName()
        {
            return IdentWrapper.Name;
        }

        public string GetDbName()
        {
            return GetBlockName();
        }

        /// <summary>
        /// A global data block access is never a multi-instance access.
        /// </summary>
        public bool IsMultiInstAccess => false;
    }

    /// <summary>
    /// base class for all identifiers that involve member identifiers.
    /// </summary>
    internal abstract class DbMemberIdentDataAccess : BaseIdentDataAccess, IDbMemberIdentDataAccess
    {
        protected DbMemberIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain) { }

        protected IEnumerable<InterfaceMemberDefinition> m_InterfaceMemberDefinitions;

        /// <inheritdoc/>
        public abstract string GetDbName();

        /// <inheritdoc/>
        public abstract string GetMemberName();

        protected IFSignatureValue CalculateInterfacePositionValue(ref IFSignatureCrc crc)
        {
            // get position matching the CompileInterfaceMember in the enclosing structure
            if (m_InterfaceMemberDefinitions == null)
            {
                CollectInterfaceMemberDefinitions();
            }

            if (m_InterfaceMemberDefinitions != null && m_InterfaceMemberDefinitions.Any())
            {
                foreach (var memberPart in m_InterfaceMemberDefinitions)
                {
                    // Each definition contributes Data1 then Data2 in sequence order, so member
                    // order affects the value.
                    crc.CalcFuncSigCRC_NextValue(memberPart.Data1);
                    crc.CalcFuncSigCRC_NextValue(memberPart.Data2);
                }

                return crc.CurrentValue;
            }

            // An empty value is returned when no members are found; the crc passed in still holds
            // anything added before.
            return FSignatureFactory.GetEmptySignatureValue();
        }

        private void CollectInterfaceMemberDefinitions()
        {
            // Throws when no block is found, rather than yielding an empty position.
            var block = this.GetBlockWithInterface(out var varSuffix) ?? throw
                // safety and consistency check
                // This should not be able to happen: Even global data blocks have a structure attached.
                new FunctionalSignatureCalculationException($"Cannot find block for  {IdentWrapper.VariableName}");

            var memberNames = GetMemberNames(varSuffix);
            m_InterfaceMemberDefinitions = m_FunctionalSignatureBlFactory.GetBlockInterfaceAccessor().GetMemberDefinitionsByNames(block.CompileInterface, memberNames);
        }
        /// <inheritdoc/>
        public abstract IFSignatureValue GetInterfacePosition(ref IFSignatureCrc crc);

        /// <inheritdoc/>
        public abstract bool IsMultiInstAccess { get; }

        /// <inheritdoc/>
        public abstract bool IsGlobal { get; }

        protected abstract IOfflineBlockBase GetBlockWithInterface(out string varSuffix);

        protected abstract IList<string> GetMemberNames(string varSuffix);
    }
}
