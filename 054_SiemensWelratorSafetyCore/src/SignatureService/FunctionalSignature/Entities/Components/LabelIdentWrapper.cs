using System;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// LabelIdentWrapper wrapper for labels.
    /// </summary>
    internal sealed class LabelIdentWrapper : IIdentWrapper, ILabelWrapper
    {
        public LabelIdentWrapper(string labelName)
        {
            // The label name is stored unchecked, so a null name gives null VariableName and Name.
            this.VariableName = labelName;
        }

        /// <summary>
        /// Gets the ident.
        /// </summary>
        /// <value>The ident.</value>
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
                return true;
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
            // Labels report only the label kind, without ensureNotStrucComponent as the other
            // wrappers add.
            return IdentKind.label.IsAnyKindContaining(containingIdentKinds);
        }

        /// <summary>
        /// Gets the type of the operand.
        /// </summary>
        /// <value>The type of the operand.</value>
        public TypeClass OperandType
        {
            get
            {
                return TypeClass.Label;
            }
        }

        /// <summary>
        /// Gets the block parent.
        /// </summary>
        /// <value>The block parent.</value>
        /// <exception cref="InvalidOperationException">No block parent available.</exception>
        public IOfflineBlockBase BlockParent
        {
            get
            {
                // Unlike most wrappers, which return null here, labels throw, so callers must not
                // ask a label for its block parent.
                throw new InvalidOperationException();
            }
        }


        /// <summary>
        /// Gets the block base.
        /// </summary>
        /// <value>The data block base.</value>
        public IOfflineBlockBase DataBlockBase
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
        /// Gets the interface member.
        /// </summary>
        /// <value>The interface member.</value>
        public ICompileInterfaceMember CompileInterfaceMember
            => throw new FailsafeException("Labels have no datamember");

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
                // Label scope is what tells labels apart, since RefId and BitSize are both zero.
                return OperandScope.Label;
            }
        }

        /// <summary>
        /// Doesnt matter for Labels.
        /// </summary>
        public int RefId
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Doesnt matter for Labels.
        /// </summary>
        public uint BitSize
        {
            get
            {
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
