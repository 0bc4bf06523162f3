/*
 * Base for wrappers that expose a language ident to safety code through IIdentWrapper. The
 * constructor rejects null dependencies and stores them; properties then read the wrapped ident on
 * each access unless a derived class caches. Derived classes supply kind flags through
 * GetIdentKind, which IsAnyKindContaining and IsFailSafe test, and override the data block, UDT,
 * member and index hooks. Member-based lookups use BlockInterfaceFactory and SyntaxCheck, which
 * only derived constructors assign. Equality and hashing go by the wrapped ident alone.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Safety.Interface.BlockInterface;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal abstract class IdentWrapperBase<TIdent> : IIdentWrapper where TIdent : class, IIdent
    {
        protected IdentWrapperBase(TIdent ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
        {
            if (ident == null) 
            { 
                throw new ArgumentNullException("ident"); 
            }

            if (blockBase == null)
            {
                throw new ArgumentNullException("blockBase");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException("failsafeDevSetting");
            }

            if (blCommonFactory == null)
            {
                throw new ArgumentNullException("blCommonFactory");
            }

            this.IecplIdent = ident;
            this.FailsafeObjectFactory = failsafeObjectFactory;
            this.BlockParent = blockBase;
            this.FailsafeDevSetting = failsafeDevSetting;
            this.BlCommonFactory = blCommonFactory;
        }

        /// <summary>
        /// The explicit implementation exposes the ident as plain IIdent, while derived code uses
        /// the typed protected property.
        /// </summary>
        IIdent IIdentWrapper.IecplIdent
        {
            get
            {
                return IecplIdent;
            }
        }

        public virtual string Name
        {
            get
            {
                return this.IecplIdent.Name;
            }
        }

        public virtual string VariableName
        {
            get
            {
                return this.IecplIdent.Display();
            }
        }

        public bool IsFailSafe
        {
            get 
            {
                // A developer setting can force simple accesses to report not fail-safe; without
                // it, or for any kind lacking SimpleAccess, the ident's own FailSafe flag decides.
                // Example: with the setting active and a kind containing SimpleAccess, the result
                // is false even when FailSafe is true.
                if (FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SimpleAccessesAreNeverFailsafe) &&
                    IsAnyKindContaining(IdentKind.SimpleAccess))
                {
                    return false;
                }

                return IecplIdent.FailSafe; 
            }
        }

        public bool IsAnyKindContaining(params IdentKind[] containingIdentKinds)
        {
            // GetIdentKind is evaluated on each call, so kinds that depend on the ident's current
            // top type stay current.
            IdentKind identKind = this.GetIdentKind();
            return identKind.IsAnyKindContaining(containingIdentKinds);
        }

        public TypeClass OperandType
        {
            get 
            {
                var operand = this.IecplIdent as IOperand;
                // Idents that are not operands report Undefined here, an empty TypeName and a
                // BitSize of 0.
                return operand != null ? operand.Type.TypeClass : TypeClass.Undefined;
            }
        }

        public string TypeName
        {
            get 
            {
                var operand = this.IecplIdent as IOperand;
                return operand != null ? operand.Type.Name : string.Empty;
            }
        }

        public IOfflineBlockBase BlockParent { get; private set; }

        public virtual IOfflineBlockBase DataBlockBase
        {
            get
            {
                // Only idents that are data blocks themselves resolve a block here; the global
                // access wrapper overrides this to use the block an access points into.
                var dataBlock = this.IecplIdent as IDBBlock;

                if (dataBlock != null)
                {
                    ICoreObject block = dataBlock.GetBlock();
                    return this.FailsafeObjectFactory.Create<IOfflineBlockBase>(block);
                }

                return null;
            }
        }

        public bool HasDataBlockBase
        {
            get
            {
                // Each check resolves the block again through the factory.
                return DataBlockBase != null;
            }
        }

        public ICompileInterfaceMember CompileInterfaceMember
        {
            get
            {
                IMember member = this.IecplIdent.GetMember();
                // Needs BlockInterfaceFactory and SyntaxCheck from a derived constructor, and
                // passes GetMember's result straight to the factory.
                return this.BlockInterfaceFactory.CreateCompileInterfaceMember(member, this.SyntaxCheck);
            }
        }

        public virtual bool TryGetUdt(out IUdt udt)
        {
            // Base idents never expose a UDT; the global and interface access wrappers override
            // this with the member-based lookup.
            udt = null;
            return false;
        }

        public bool HasUdt
        {
            get
            {
                IUdt udt;
                // Both must hold: the operand is a user type and the UDT lookup succeeds.
                return this.OperandType == TypeClass.UserType && TryGetUdt(out udt);
            }
        }

        public IUdt Udt
        {
            get
            {
                IUdt udt;
                // OperandType is not checked here, so a UDT can be returned where HasUdt is false;
                // a failed lookup throws.
                if (!TryGetUdt(out udt))
                {
                    throw new InvalidOperationException("Call HasUdt before accessing it!.");
                }

                return udt;
            }
        }

        public IdentStates IdentState
        {
            get
            {
                return this.IecplIdent.IdentState;
            }
        }

        public OperandScope Scope
        {
            get 
            {
                return this.IecplIdent.Scope;
            }
        }

        public IList<CrossRefLocation> XRefLocations
        {
            get
            {
                // ToList builds a new list on each read, so changes to it do not reach the ident.
                return this.IecplIdent.Locations.ToList();
            }
        }

        public virtual bool HasSliceAccess
        {
            get
            {
                // Only storage idents can have a slice access, and any access modifier other than
                // Normal counts as one.
                return this.IecplIdent is ISimaticStorage && (this.IecplIdent as ISimaticStorage).AccessModifier != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.Normal;
            }
        }

        public int RefId
        {
            get 
            { 
                return this.IecplIdent.RefId; 
            }
        }

        public uint BitSize
        {
            get 
            {
                IOperand operand = this.IecplIdent as IOperand;
                return operand != null ? operand.BitSize : 0u; 
            }
        }

        protected IdentKind GetMultiFBIdentKind(ISimaticStorage simaticStorageIecplIdent)
        {
            // MultiInstanceAccess is returned only for a multi-instance FB top type, so callers OR
            // the result into their own kind flags.
            if (simaticStorageIecplIdent.TopType != TypeClass.MultiInstanceFB)
            {
                return IdentKind.Unknown;
            }

            return IdentKind.MultiInstanceAccess;
        }

        protected bool TryGetUdtViaMember(ISimaticStorage simaticStorage, out IUdt udt)
        {
            // The chain is member, then its type data's external type, which must be UserTypeData;
            // a missing member or any other type gives false and a null udt.
            var member = simaticStorage.GetMember();
            if (member != null)
            {
                ICoreObject udtType = member.TypeData.GetExternalType();
                if (this.IsUdtType(udtType))
                {
                    udt = this.FailsafeObjectFactory.Create<IUdt>(udtType);
                    return true;
                }
            }

            udt = null;
            return false;
        }

        protected bool HasDataMemberInternal
        {
            get
            {
                IMember member = this.IecplIdent.GetMember();
                // A member counts only while its block is neither being deleted nor deleted, which
                // the derived HasMember overrides do not check.
                return member != null && !member.MemberView.Block.IsDeleting && !member.MemberView.Block.IsDeleted;
            }
        }

        protected IFDataMember GetDataMemberInternal()
        {
            IMember member = this.IecplIdent.GetMember();
            // Builds the data member through the block interface factory on every call, relying on
            // a derived constructor having set the factory and syntax check.
            return this.BlockInterfaceFactory.CreateFDataMember(member, this.SyntaxCheck);
        }

        protected TIdent IecplIdent { get; private set; }
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }
        private IFailsafeDevSetting FailsafeDevSetting { get; set; }
        protected IBlCommonFactory BlCommonFactory { get; private set; }
        /// <summary>
        /// The base constructor leaves these two unset; GlobalAccessWrapper and
        /// InterfaceAccessWrapper assign them, while LabelWrapper and LibBlockCallWrapper do not.
        /// </summary>
        protected IBlockInterfaceFactory BlockInterfaceFactory { get; set; }
        protected ISyntaxCheck SyntaxCheck { get; set; }

        private bool IsUdtType(ICoreObject udtType)
        {
            return udtType != null && udtType.IsTypeOf(typeof(UserTypeData));
        }

        /// <summary>
        /// Each derived wrapper returns its own flag combination, and IsFailSafe and
        /// IsAnyKindContaining depend on it.
        /// </summary>
        protected abstract IdentKind GetIdentKind();

        /// <summary>
        /// Gets a value indicating if the ident corresponds to a FB and has a member.
        /// </summary>
        public virtual bool HasMember
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets an inner member object of the ident.
        /// </summary>
        /// <remarks>Only supported for FB or UDT idents.</remarks>
        public virtual IFDataMember Member
        {
            get
            {
                throw new InvalidOperationException("Not supported for base idents.");
            }
        }

        public virtual IEnumerable<IIdentWrapper> IndexIdents 
        {
            get 
            { 
                // Base idents have no index idents; MemberAccessIdentBase replaces this with a
                // cached list.
                return Enumerable.Empty<IIdentWrapper>(); 
            }
        }

        /// <summary>   Serves as the default hash function. Uses the hash code of the wrapped ident.</summary>
        /// <returns>   A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Hash and Equals both use only the wrapped ident, so two wrappers around the same
            // ident act as one key in a dictionary or set.
            return this.IecplIdent.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object by comparing the wrapped idents.
        /// </summary>
        /// <param name="obj">  The object to compare with the current object.</param>
        /// <returns> true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // The cast accepts any wrapper with the same ident type argument, so wrappers of
            // different derived classes around an equal ident compare equal; any other object
            // gives false.
            var wrapper = obj as IdentWrapperBase<TIdent>;
            if (wrapper == null)
            {
                return false;
            }
            return this.IecplIdent.Equals(wrapper.IecplIdent);
        }
    }
}
