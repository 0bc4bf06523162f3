/*
 * Base class for wrappers that stand for a block call rather than a data operand. Its identity
 * comes from the block passed to the constructor, which must be non-null, and its displayed name
 * from the derived class's VariableName. Every other member answers with a fixed value suited to a
 * call: a valid, failsafe BOOL operand with no index, UDT, data block or compile-interface member.
 * Derived classes can override HasCodeBlock, HasMember, Member and HasSliceAccess.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.DOLExternal.FailsafeExceptions;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using System.Linq;
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.Blocks;
using Siemens.Welrator.Safety.Common.EndUserExternal;
using Siemens.Welrator.Safety.Common.DOLExternal.FactoryServices;
using Siemens.Automation.CommonServices.Service;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Internal;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Automation.CommonServices.DiagnosticDoll.DOLExternal;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal abstract class CallIdentWrapper : ICallIdentWrapper,
                                               IOfflineBlockIdentWrapper
    {
        /// <summary>
        /// Supplied by each derived class; Name returns it unchanged.
        /// </summary>
        public abstract string VariableName { get; }

        protected CallIdentWrapper(IOfflineBlockBase blockBase)
        {
            // A non-null BlockParent lets BlockType, BlockName and OfflineBlock dereference it
            // without checks.
            BlockParent = blockBase ?? throw new ArgumentNullException("blockBase");
        }

        #region IIdentWrapper implementation

        /// <summary>
        /// Call wrappers carry no IEC identifier, so consumers always get null here.
        /// </summary>
        public IIdent IecplIdent
        {
            get { return null; }
        }

        public string Name
        {
            get
            {
                return VariableName;
            }
        }

        public bool IsFailSafe
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ignores the instance and answers for IdentKind.Call, so every call wrapper reports the
        /// same kinds, whatever block it wraps.
        /// </summary>
        public bool IsAnyKindContaining(params IdentKind[] containingIdentKinds)
        {
            return IdentKind.Call.IsAnyKindContaining(containingIdentKinds);
        }

        public TypeClass OperandType
        {
            get
            {
                return TypeClass.BOOL;
            }
        }

        public IdentStates IdentState
        {
            get
            {
                return IdentStates.Valid;
            }
        }

        public OperandScope Scope
        {
            get
            {
                // BLANK-941: as everything within a call is known:
                return OperandScope.Global | OperandScope.Local | OperandScope.STATIC;
            }
        }

        /// <summary>
        /// Null when the called block is not an IFCodeBlock; HasCodeBlock reports exactly that
        /// unless a derived class overrides it.
        /// </summary>
        public IFCodeBlock CodeBlock
        {
            get
            {
                return BlockParent as IFCodeBlock;
            }
        }

        public virtual bool HasCodeBlock
        {
            get
            {
                return CodeBlock != null;
            }
        }

        public BlockClass BlockType
        {
            get
            {
                return BlockParent.BlockType;
            }
        }

        public string BlockName
        {
            get { return BlockParent.BlockName; }
        }

        public IOfflineBlockBase BlockParent
        {
            get;private set;
        }

        public string TypeName
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Any read throws a FailsafeException, so callers must not ask a call wrapper for its
        /// interface member.
        /// </summary>
        public ICompileInterfaceMember CompileInterfaceMember
        {
            get
            {
                throw new Interface.FailsafeException("Calls have no datamember");
            }
        }

        public IList<CrossRefLocation> XRefLocations { get; }

        public int RefId => 0;

        public uint BitSize => 0;

        #endregion
        #region ICallIdentWrapper

        /// <summary>
        /// HasMember being false pairs with Member throwing; a derived class that exposes a member
        /// must override both.
        /// </summary>
        public virtual bool HasMember
        {
            get { return false; }
        }

        public virtual IFDataMember Member
        {
            get
            {
                throw new InvalidOperationException("Not supported for base idents.");
            }
        }

        public virtual bool HasSliceAccess
        {
            get
            {
                return false;
            }
        }

        #endregion
        #region IIndexedIdentWrapper implementation

        /// <summary>
        /// Always empty, so code that iterates a call's index operands sees no elements.
        /// </summary>
        public IEnumerable<IIdentWrapper> IndexIdents
        {
            get
            {
                return Enumerable.Empty<IIdentWrapper>();
            }
        }

        #endregion
        public IOfflineBlockBase OfflineBlock
        {
            get { return BlockParent; }
        }

        public IOfflineBlockBase DataBlockBase
        {
            get
            {
                // __SignatureService__: DBs are never called
                return null;
            }
        }

        public bool HasDataBlockBase
        {
            get
            {
                // __SignatureService__: DBs are never called
                return false;
            }
        }

        #region IUserDataType member
        
        /// <summary>
        /// Reports no UDT by returning false with udt set to null, consistent with HasUdt and Udt
        /// below.
        /// </summary>
        public bool TryGetUdt(out IUdt udt)
        {
            udt = null;
            return false;
        }

        public bool HasUdt
        {
            get { return false; }
        }

        public IUdt Udt
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
