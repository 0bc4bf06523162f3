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
    /// IdentWrapper for Idb and Multiinstances
    /// </summary>
    internal sealed class InstanceDBCallIdentWrapper : ICalledInstanceInfo
    {
        /// <summary>
        /// Null for an instance data block call; set only by the multi-instance constructor.
        /// </summary>
        private readonly string m_MultiInstanceName;


        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceDBCallIdentWrapper"/> class.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        public InstanceDBCallIdentWrapper(IFInstanceDataBlock dataBlock)
        {
            // A null block would make the call look like a multi-instance with no name, so it is
            // rejected.
            if (dataBlock == null)
                throw new ArgumentNullException("dataBlock");

            this.InstanceDataBlock = dataBlock;
            this.m_MultiInstanceName = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceDBCallIdentWrapper"/> class.
        /// </summary>
        /// <param name="multiInstanceName">Name of the multi instance.</param>
        public InstanceDBCallIdentWrapper(string multiInstanceName)
        {
            this.InstanceDataBlock = null;
            // The name is cleaned before storing; if the result is null or empty, IsMultiInstance
            // is false and Name dereferences a null InstanceDataBlock.
            this.m_MultiInstanceName = IdentNameFormatter.GetCleanedCodedName(multiInstanceName);
        }

        /// <summary>
        /// Dummy to show that no ident is available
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
        /// Gets the name of the variable.
        /// </summary>
        /// <value>
        /// The name of the variable.
        /// </value>
        public string VariableName
        {
            get
            {
                return Name;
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
            return GetIdentKind().IsAnyKindContaining(containingIdentKinds);
        }

        /// <summary>
        /// Gets the ident kind.
        /// </summary>
        /// <returns></returns>
        private IdentKind GetIdentKind()
        {
            // callInstance is always set, with multiCall or directCall chosen by IsMultiInstance,
            // so exactly one of the two call flags is present.
            return IdentKind.ensureNotStrucComponent | IdentKind.callInstance | (IsMultiInstance ? IdentKind.multiCall : IdentKind.directCall);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has idb call.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has idb call; otherwise, <c>false</c>.
        /// </value>
        private bool IsIdbCall
        {
            get
            {
                return !this.IsMultiInstance;
            }
        }

        /// <summary>
        /// Gets the type of the operand.
        /// </summary>
        /// <value>The type of the operand.</value>
        public TypeClass OperandType
        {
            get
            {
                return TypeClass.InstanceDb;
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
        /// Gets the block base.
        /// </summary>
        public IOfflineBlockBase DataBlockBase
        {
            get
            {
                // Callers must check IsMultiInstance first, because this throws for
                // multi-instances instead of returning null.
                if (this.IsMultiInstance)
                {
                    throw new InvalidOperationException("This instance has no datablock, because its a multiinstance. Call IsMultiinstance prior to accessing this property.");
                }

                return this.InstanceDataBlock;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has an DataBlockBase.
        /// </summary>
        public bool HasDataBlockBase
        {
            get
            {
                // The multi-instance check comes first so the DataBlockBase getter is never
                // reached when it would throw.
                return !this.IsMultiInstance && this.DataBlockBase != null;
            }
        }

        /// <summary>
        /// Gets the interface member.
        /// </summary>
        /// <value>The interface member.</value>
        public ICompileInterfaceMember CompileInterfaceMember
            => throw new FailsafeException("IDBs have no datamember");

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
            => default(OperandScope);

        public int RefId
            => 0;

        /// <summary>
        /// Gets the Bitsize of the operand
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
        /// Gets the name of the variable as displayed in the PG.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                // An instance data block call takes its display name from the block; a
                // multi-instance uses the cleaned name given to the constructor.
                if (!this.IsMultiInstance)
                {
                    return this.InstanceDataBlock.BlockName;
                }

                return m_MultiInstanceName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a multi instance.
        /// </summary>
        /// <value><c>true</c> if this instance is a multi instance; otherwise, <c>false</c>.</value>
        public bool IsMultiInstance
            => this.InstanceDataBlock == null && !string.IsNullOrEmpty(m_MultiInstanceName);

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
        /// Gets the multi instance access.
        /// </summary>
        /// <value>The multi instance access.</value>
        public ISimaticStorageExtended MultiInstanceAccess
            => null;

        /// <summary>
        /// Gets the InstanceDataBlock of a called Blocks
        /// </summary>
        /// <value>The instance data block.</value>
        public IFInstanceDataBlock InstanceDataBlock
        {
            get;
        }

        /// <summary>
        /// Gets the multi instance fb.
        /// </summary>
        /// <value>The multi instance block.</value>
        /// <exception cref="InvalidOperationException">Raised when ensure is not called before.</exception>
        public IFBlock MultiInstanceBlock
        {
            get
            {
                throw new InvalidOperationException("MultiInstanceBlock not supported for this ident");
            }
        }

        /// <summary>
        /// Gets the called fc
        /// </summary>
        /// <value>The called Fc.</value>
        public IFFunction FFunction
        {
            get
            {
                throw new InvalidOperationException("This ident has no fc block");
            }
        }

        /// <summary>
        /// Gets the called block
        /// </summary>
        /// <value>The fb.</value>
        public IFBlock CalledCodeBlock
        {
            get
            {
                // Only instance data block calls resolve the called block, through the data
                // block's function block; multi-instances throw.
                if (this.IsIdbCall)
                {
                    return this.InstanceDataBlock.FunctionBlock;
                }

                throw new InvalidOperationException("CalledCodeBlock not supported for multi instances");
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
