using System;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainServices;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{

    /// <summary>
    /// An ident wrapper with constant content
    /// </summary>
    internal sealed class ConstantIdentWrapper : IConstantWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantIdentWrapper"/> class.
        /// </summary>
        /// <param name="operandType">Type of the operand.</param>
        /// <param name="variableName">Name of the variable.</param>
        public ConstantIdentWrapper(TypeClass operandType, string variableName)
        {
            // Only the name is null-checked; the operand type is stored as given.
            if (variableName == null)
                throw new ArgumentNullException("variableName");

            this.OperandType = operandType;
            this.VariableName = variableName;
        }

        /// <summary>
        /// Gets the ident.
        /// </summary>
        /// <value>The ident.</value>
        public IIdent IecplIdent
            => null;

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
            => false;

        /// <summary>
        /// Determines whether the ident is a constant.
        /// </summary>
        /// <param name="containingIdentKinds">The identtype.</param>
        /// <returns>
        /// <c>true</c> if the ident is an constant; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAnyKindContaining(params IdentKind[] containingIdentKinds)
        {
            // A constant reports ensureNotStrucComponent plus constant, so queries for either kind
            // match.
            return (IdentKind.ensureNotStrucComponent | IdentKind.constant).IsAnyKindContaining(containingIdentKinds);
        }

        /// <summary>
        /// Gets the type of the operand.
        /// </summary>
        /// <value>The type of the operand.</value>
        public TypeClass OperandType
        {
            get;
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
            => null;

        /// <summary>
        /// Gets a value indicating whether this instance has idb call.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has idb call; otherwise, <c>false</c>.
        /// </value>
        public bool HasDataBlockBase
            => false;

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
            => null;

        /// <summary>
        /// Gets the interface member.
        /// </summary>
        /// <value>The interface member.</value>
        public ICompileInterfaceMember CompileInterfaceMember
            => throw new FailsafeException("Constants have no datamember");

        /// <summary>
        /// Tries to get an udt.
        /// </summary>
        /// <param name="udt">The udt.</param>
        /// <returns><c>true</c> if the operands has an Udt</returns>
        public bool TryGetUdt(out IUdt udt)
        {
            udt = null;
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has an udt.
        /// </summary>
        /// <value><c>true</c> if this instance has an udt; otherwise, <c>false</c>.</value>
        public bool HasUdt
            => false;

        /// <summary>
        /// Gets the udt.
        /// </summary>
        /// <value>The udt.</value>
        /// <exception cref="InvalidOperationException">Raised when ensure is not called before.</exception>
        public IUdt Udt
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the IOperandBase has DataMember information.
        /// </summary>
        /// <value><c>true</c> if the IOperandBase has DataMember information; otherwise, <c>false</c>.</value>
        public bool HasMember
            => false;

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
            => null;

        /// <summary>
        /// Gets a value indicating whether this instance has bit access.
        /// </summary>
        /// <value><c>true</c> if this instance has bit access; otherwise, <c>false</c>.</value>
        public bool HasSliceAccess
            => false;

        /// <summary>
        /// Gets the scope.
        /// </summary>
        /// <value>The scope.</value>
        public OperandScope Scope
        {
            get
            {
                // The constant scope is the only scope that marks this wrapper apart from the other
                // wrappers, which mostly return a default or Label scope.
                return OperandScope.Constant;
            }
        }

        public int RefId
            => 0;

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

        /// <summary>
        /// Gets the string value or name.
        /// </summary>
        /// <value>The string value or name.</value>
        public string StringValue
        {
            get
            {
                // The string value is the same text as the variable name, so the literal or name
                // passed in is what the signature sees.
                return this.VariableName;
            }
        }

        /// <summary>
        /// Gets the constant value.
        /// </summary>
        /// <value>The constant value.</value>
        public Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo ConstantValue
            => null;

        public bool HasBLTag
            => false;

        public IBLTag BLTag
            => null;
    }
}
