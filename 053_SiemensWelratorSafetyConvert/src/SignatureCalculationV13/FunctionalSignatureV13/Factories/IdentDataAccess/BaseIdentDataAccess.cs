/*
 * Base for access objects that describe one identifier used in functional signature calculation.
 * It answers questions about the identifier mostly by delegating to the ident wrapper, optionally
 * refined by a compile interface member assigned later through its property. The operand type and
 * its common type identifier are derived from these two sources, and subclasses supply the element
 * type name and the identity signature value.
 */
using System;
using Siemens.Automation.Umac.BL.Compilation;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using IIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components.IIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess
{
    internal abstract class BaseIdentDataAccess : IIdentDataAccess
    {
        protected readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;

        /// <summary>
        /// Both dependencies are required because nearly every member reads from them; isPlain
        /// fixes how CommonOperandType maps types.
        /// </summary>
        protected BaseIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            }

            if (identWrapper == null)
            {
                throw new ArgumentNullException(nameof(identWrapper));
            }

            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            IdentWrapper = identWrapper;
            IsPlain = isPlain;
        }

        /// <summary>
        /// Fetched from the BL factory on every access rather than cached.
        /// </summary>
        protected IFSignatureFactory FSignatureFactory => m_FunctionalSignatureBlFactory.GetFSignatureFactory();

        public ICompileInterfaceMember CompileInterfaceMember { get; set; }

        public bool HasDataMember => CompileInterfaceMember != null;

        protected bool IsPlain { get; }

        public virtual string VariableName => IdentWrapper.VariableName;

        public virtual bool IsFailSafe => IdentWrapper.IsFailSafe;

        /// <summary>
        /// These flags test the wrapper's ident kinds and are virtual so that subclasses can
        /// override them.
        /// </summary>
        public virtual bool IsDataAccess => IdentWrapper.IsAnyKindContaining(IdentKind.FOperand);

        public virtual bool IsGlobalAccess => IdentWrapper.IsAnyKindContaining(IdentKind.Identifier);

        public virtual bool IsInterfaceAccess => IdentWrapper.IsAnyKindContaining(IdentKind.AnyInterface);

        public virtual bool IsDBBlockAccess => IdentWrapper.IsAnyKindContaining(IdentKind.DBBlock);

        public virtual bool IsSimpleAccess => IdentWrapper.IsAnyKindContaining(IdentKind.IdentLit);

        public bool HasUdt => IdentWrapper.HasUdt;

        public IUdt Udt => IdentWrapper.Udt;

        /// <summary>
        /// Prefers the compile interface member's type when one is assigned, otherwise the
        /// wrapper's type.
        /// </summary>
        public virtual TypeClass OperandType => HasDataMember
            ? CompileInterfaceMember.TypeData.OperandType
            : IdentWrapper.OperandType;

        /// <summary>
        /// For a non-plain access the wrapper's own type is passed as well, so with a data member
        /// both the member's type and the wrapper's type reach the mapper; for a plain access that
        /// argument is null.
        /// </summary>
        public uint CommonOperandType =>
            m_FunctionalSignatureBlFactory.GetDataTypeMapper().GetCommonDataTypeIdentifier(OperandType, IsPlain,
                                                                                           IsPlain
                                                                                               ? (TypeClass?)null
                                                                                               : IdentWrapper
                                                                                                   .OperandType);

        /// <summary>
        /// Yields one of two fixed constants depending on IsFailSafe.
        /// </summary>
        protected uint FailSafePropertyIdentification => IsFailSafe ? 0x0000BE21u : 0x00000001u;
        public abstract string FETypeName { get; }

        public abstract IFSignatureValue GetIdentityValue();

        public IIdentWrapper IdentWrapper { get; }
    }
}
