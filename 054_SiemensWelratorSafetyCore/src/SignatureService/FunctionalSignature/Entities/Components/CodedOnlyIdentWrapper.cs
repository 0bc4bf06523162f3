using System;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.PLInternal.IdentManager;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// IdentWrapper for a pure coded, not dll based interfacevalue.
    /// </summary>
    internal sealed class CodedOnlyIdentWrapper : IIdentWrapper
    {
        /// <summary>
        /// The wrapped value is kept so fail-safe status, ident kind, operand type and interface
        /// member are read from it on each access instead of being copied at construction.
        /// </summary>
        private readonly IInterfaceValue m_InterfaceValue;


        /// <summary>
        /// Initializes a new instance of the <see cref="CodedOnlyIdentWrapper"/> class.
        /// </summary>
        /// <param name="interfaceValue">The interface value.</param>
        /// <exception cref="System.ArgumentNullException">interfaceValue</exception>
        public CodedOnlyIdentWrapper(IInterfaceValue interfaceValue)
        {
            if (interfaceValue == null)
                throw new ArgumentNullException("interfaceValue");

            m_InterfaceValue = interfaceValue;

            // The name is the qualifier identifiers joined with no separator, so a qualifier of
            // "a" then "b" yields "ab"; an empty qualifier yields an empty name.
            this.VariableName = string.Concat(interfaceValue.Qualifier.Select(t => t.Identifier));
        }

        /// <summary>
        /// No Ident available
        /// </summary>
        /// <value></value>
        public IIdent IecplIdent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        /// <value>
        /// The name of the variable.
        /// </value>
        public string VariableName
        {
            get;
        }

        /// <summary>
        /// Gets the name of the variable as displayed in the PG.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.VariableName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fail safe.
        /// </summary>
        /// <value><c>true</c> if this instance is fail safe; otherwise, <c>false</c>.</value>
        public bool IsFailSafe
        {
            get
            {
                // Literals, pointers and interlock idents count as not fail-safe; every other
                // value type, including any added later, counts as fail-safe.
                return
                    m_InterfaceValue.ValueType != InterfaceValueType.Literal &&
                    m_InterfaceValue.ValueType != InterfaceValueType.Pointer &&
                    m_InterfaceValue.ValueType != InterfaceValueType.InterlockIdent;
            }
        }

        /// <summary>
        /// Determines whether the ident is a constant.
        /// </summary>
        /// <param name="containingIdentKinds">The identtype.</param>
        /// <returns>
        /// <c>true</c> if the ident is an constant; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAnyKindContaining(params IdentKind[] containingIdentKinds)
        {
            return GetIdentKind().IsAnyKindContaining(containingIdentKinds);
        }

        /// <summary>
        /// Gets the ident kind.
        /// </summary>
        /// <returns></returns>
        private IdentKind GetIdentKind()
        {
            // The kind always carries ensureNotStrucComponent; Poke adds tag, Variable and
            // Parameter add instance, and Literal adds constant, so a Pointer ends up with only
            // the base flag.
            return
                IdentKind.ensureNotStrucComponent |
                (this.m_InterfaceValue.ValueType == InterfaceValueType.Poke ? IdentKind.tag : IdentKind.noKind) |
                ((this.m_InterfaceValue.ValueType == InterfaceValueType.Variable || this.m_InterfaceValue.ValueType == InterfaceValueType.Parameter) ?
                IdentKind.instance :
                IdentKind.noKind) |
                (this.m_InterfaceValue.ValueType == InterfaceValueType.Literal ? IdentKind.constant : IdentKind.noKind);
        }


        /// <summary>
        /// Gets the type of the operand.
        /// </summary>
        /// <value>The type of the operand.</value>
        public TypeClass OperandType
        {
            get
            {
                return m_InterfaceValue.OperandType;
            }
        }

        /// <summary>
        /// Gets the state of the ident.
        /// </summary>
        /// <value>The state of the ident.</value>
        public IdentStates IdentState
        {
            get
            {
                return IdentStates.Valid;
            }
        }

        /// <summary>
        /// Gets the block parent.
        /// </summary>
        /// <value>The block parent.</value>
        public IOfflineBlockBase BlockParent
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <value>The name of the type.</value>
        public string TypeName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the block base.
        /// </summary>
        /// <value>The data block base.</value>
        public IOfflineBlockBase DataBlockBase
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has idb call.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has idb call; otherwise, <c>false</c>.
        /// </value>
        public bool HasDataBlockBase
        {
            get
            {
                // no global idb
                return false;
            }
        }

        /// <summary>
        /// Gets the interface member.
        /// </summary>
        /// <value>The interface member.</value>
        public ICompileInterfaceMember CompileInterfaceMember
        {
            get
            {
                return this.m_InterfaceValue.CompileIntefaceMember;
            }
        }

        /// <summary>
        /// Tries to get an udt.
        /// </summary>
        /// <param name="udt">The udt.</param>
        /// <returns><c>true</c> if the operands has an Udt</returns>
        public bool TryGetUdt(out IUdt udt)
        {
            // HasMember is always false here, so this always returns false and leaves udt null,
            // and Udt therefore always throws.
            if (HasMember)
            {
                var member = m_InterfaceValue.CompileIntefaceMember;
                if (member.AreYouA(DataMemberContext.UserDefinedType))
                {
                    udt = member.Udt;
                    return true;
                }
            }
            udt = null;
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has an udt.
        /// </summary>
        /// <value><c>true</c> if this instance has an udt; otherwise, <c>false</c>.</value>
        public bool HasUdt
        {
            get
            {
                IUdt udt;
                return TryGetUdt(out udt);
            }
        }

        /// <summary>
        /// Gets the udt.
        /// </summary>
        /// <value>The udt.</value>
        /// <exception cref="InvalidOperationException">Raised when ensure is not called before.</exception>
        public IUdt Udt
        {
            get
            {
                IUdt udt;
                if (TryGetUdt(out udt))
                {
                    return udt;
                }
                throw new InvalidOperationException("This Identwrapper has not udt. Ask HasUdt prior to accessing this property.");
            }
        }


        /// <summary>
        /// Gets a value indicating whether the IOperandBase has DataMember information.
        /// </summary>
        /// <value><c>true</c> if the IOperandBase has DataMember information; otherwise, <c>false</c>.</value>
        public bool HasMember
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the member.
        /// </summary>
        /// <value>The member.</value>
        public IFDataMember Member
        {
            get
            {
                throw new InvalidOperationException("Not supported for base idents.");
            }
        }


        /// <summary>
        /// Gets the XREF locations.
        /// </summary>
        /// <value>The XREF locations.</value>
        public System.Collections.Generic.IList<CrossRefLocation> XRefLocations
        {
            get
            {
                // not supported because we enumerate all xrefs to parameters in bl anyway
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has bit access.
        /// </summary>
        /// <value><c>true</c> if this instance has bit access; otherwise, <c>false</c>.</value>
        public bool HasSliceAccess
        {
            get
            {
                // IecplIdent is always null, so the cast fails and this always reports no slice
                // access.
                var operand = this.IecplIdent as ISimaticStorage;
                return operand != null && operand.AccessModifier != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.None;
            }
        }

        /// <summary>
        /// Gets the scope.
        /// </summary>
        /// <value>The scope.</value>
        public OperandScope Scope
        {
            // The default scope is returned because this wrapper is never used to reach
            // block-interface sections such as ID_IN.
            get
            {
                // never tries to access ID_IN etc.
                return default(OperandScope);
            }
        }

        /// <summary>
        /// Gets the Ref id.
        /// </summary>
        /// <value>The Ref id.</value>
        public int RefId
        {
            get
            {
                // never tries to access ID_IN etc.
                return 0;
            }
        }

        /// <summary>
        /// Gets the Bitsize of the operand.
        /// </summary>
        /// <value>The Ref id.</value>
        public uint BitSize
        {
            get
            {
                // never tries to access ID_IN etc.
                return 0;
            }
        }

        /// <summary>
        /// Gets all "great-child" idents.
        /// </summary>
        /// <value>The index idents.</value>
        public System.Collections.Generic.IEnumerable<IIdentWrapper> IndexIdents
        {
            get { return Enumerable.Empty<IIdentWrapper>(); }
        }
    }
}
