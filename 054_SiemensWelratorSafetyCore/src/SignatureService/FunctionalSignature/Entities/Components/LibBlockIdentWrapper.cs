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

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// This is an Library Block LibraryBlock-Call used for Hmi and Project Version control.
    /// </summary>
    internal sealed class LibBlockIdentWrapper : ILibBlockIdentWrapper
    {
        private readonly IOfflineBlockBase m_Block;

        /// <summary>
        /// Initializes a new instance of the <see cref="LibBlockIdentWrapper"/> class.
        /// </summary>
        public LibBlockIdentWrapper(IOfflineBlockBase block, Guid versionGUID)
        {
            // Every name property reads from the block, so a null block would fail on first
            // access.
            if (block == null)
                throw new ArgumentNullException("block");

            this.m_Block = block;
            this.VersionGuid = versionGUID;
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        /// <value>The name of the variable.</value>
        public string BlockName
        {
            get
            {
                // A coded library block that has a plain block is reported under the plain block's
                // name; otherwise the wrapped block's own name is used.
                var ifb = this.m_Block as IFBlock;
                if (ifb != null && ifb.HasBlockExtension)
                {
                    var codedLibraryBlock = ifb.FBlockExtension as IFCodedLibraryBlock;
                    if (codedLibraryBlock != null &&
                        codedLibraryBlock.HasPlainBlock)
                    {
                        return codedLibraryBlock.PlainBlock.Name;
                    }
                }

                return this.m_Block.Name;
            }
        }

        /// <summary>
        /// Gets the version GUID.
        /// </summary>
        /// <value>The version GUID.</value>
        public Guid VersionGuid { get; }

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
            get
            {
                // The variable name comes from the ILibraryBlock extension's unique part name, so
                // two library blocks with the same display name still get distinct variable names.
                return this.m_Block.GetBlockExtension<ILibraryBlock>().UniqueLibraryPartName;
            }
        }

        /// <summary>
        /// Gets the name of the variable as displayed in the PG.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                // Name and BlockName differ: Name always uses the wrapped block, while BlockName
                // may use the plain block behind a coded library block.
                return this.m_Block.BlockName;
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
            return IdentKind.block.IsAnyKindContaining(containingIdentKinds);
        }

        /// <summary>
        /// Gets the type of the operand.
        /// </summary>
        /// <value>The type of the operand.</value>
        public TypeClass OperandType
        {
            get
            {
                return TypeClass.FunctionBlock;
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
            => null;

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
        /// Gets a value indicating whether this instance has idb call.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has idb call; otherwise, <c>false</c>.
        /// </value>
        public bool HasDataBlockBase
            => false;

        /// <summary>
        /// Gets the interface member.
        /// </summary>
        /// <value>The interface member.</value>
        public ICompileInterfaceMember CompileInterfaceMember
            => throw new FailsafeException("LibBlocks have no datamember");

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
        public IUdt Udt
            => null;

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
        {
            get
            {
                // IecplIdent is always null, so this always reports no slice access.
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
            get
            {
                // Library blocks share the Label scope with labels; tell them apart by the block
                // ident kind or FunctionBlock operand type.
                return OperandScope.Label;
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
    }
}
