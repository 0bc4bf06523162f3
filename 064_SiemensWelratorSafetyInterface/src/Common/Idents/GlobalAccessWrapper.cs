/*
 * Wraps a global data access ident so safety code can read its data block name, member, offsets,
 * access path and UDT. The constructor checks every dependency, hands the common ones to
 * MemberAccessIdentBase and keeps the block interface factory and syntax check for member lookups.
 * The data block is resolved from the ident's own block through the failsafe object factory on
 * each read, and DbName depends on that lookup. Member, Section and UDT queries all start from the
 * wrapped ident's GetMember result, and index idents come from the cached list in
 * MemberAccessIdentBase.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Interface.BlockInterface;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class GlobalAccessWrapper : MemberAccessIdentBase<IGlobalAccess>, IGlobalAccessWrapper
    {
        public GlobalAccessWrapper(IGlobalAccess ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IBlockInterfaceFactory blockInterfaceFactory, ISyntaxCheck syntaxCheck, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
            // These two are assigned here because the base constructor does not take them; without
            // them the member and compile interface lookups in the base class cannot build their
            // results.
            if (blockInterfaceFactory == null)
            {
                throw new ArgumentNullException("blockInterfaceFactory"); 
            }

            if (syntaxCheck == null)
            {
                throw new ArgumentNullException("syntaxCheck");
            }

            this.BlockInterfaceFactory = blockInterfaceFactory;
            this.SyntaxCheck = syntaxCheck;
        }

        /// <summary>
        /// Defines how the interface can be casted to other specialized interfaces.
        /// </summary>
        /// <returns>The <see cref="IdentKind"/> enumeration object.</returns>
        protected override IdentKind GetIdentKind()
        {
            // The kind always holds GlobalAccess and DataAccess, and MultiInstanceAccess is added
            // when the top type is a multi-instance FB, so
            // IsAnyKindContaining(IdentKind.DataAccess) is true for every global access.
            return IdentKind.GlobalAccess | IdentKind.DataAccess | GetMultiFBIdentKind(this.IecplIdent);
        }

        public override IOfflineBlockBase DataBlockBase
        {
            get
            {
                IOfflineBlockBase block;
                // Replaces the base lookup, which only resolves idents that are data blocks
                // themselves; the block comes from the ident, and the success flag of TryCreate is
                // ignored, so whatever it put in the out value is returned.
                this.FailsafeObjectFactory.TryCreate(this.IecplIdent.GetBlock(), out block);
                return block;
            }
        }

        public string DbName
        {
            get
            {
                // A name is returned only for an instantiated ident whose data block resolves; any
                // other state yields an empty string. The block is resolved twice here, once by
                // HasDataBlockBase and once for the name.
                if (this.IecplIdent.IdentState == IdentStates.Instantiated && this.HasDataBlockBase)
                {
                    return this.DataBlockBase.Name;
                }

                return string.Empty;
            }
        }

        public string MemberName
        {
            get
            {
                return this.IecplIdent.ComponentName;
            }
        }

        public Section Section
        {
            get
            {
                // Assumes the ident has a member; HasMember reports whether GetMember returns one.
                return this.IecplIdent.GetMember().Section;
            }
        }

        public uint AbsOffset
        {
            get
            {
                return this.IecplIdent.AbsOffset;
            }
        }

        public bool IsUdtAccess
        {
            get 
            {
                return this.IecplIdent.TopType == TypeClass.UserType;
            }
        }

        public bool HasDataMember
        {
            get
            {
                return this.HasDataMemberInternal;
            }
        }

        public IFDataMember DataMember
        {
            get
            {
                return this.GetDataMemberInternal();
            }
        }

        public TypeClass ParentOperandType
        {
            get
            {
                return this.IecplIdent.ParentOperandType;
            }
        }

        public IEnumerable<string> GetSinglePathNames()
        {
            // Names follow the order of the wrapped access objects, so an ident without access
            // objects gives an empty sequence.
            return this.AccessObjects.Select(t => t.Name);
        }

        public IEnumerable<IAccessObjectWrapper> AccessObjects
        {
            get
            {
                // A null access object list is treated as empty instead of being passed to Select.
                if (this.IecplIdent.AccessObjects != null)
                {
                    return this.IecplIdent.AccessObjects.Select(t => this.BlCommonFactory.CreateAccessObjectWrapper(t));
                }

                return Enumerable.Empty<IAccessObjectWrapper>();
            }
        }

        public override bool TryGetUdt(out IUdt udt)
        {
            // The UDT is found through the member's external type, so an ident without a member,
            // or whose type is not UserTypeData, returns false.
            return this.TryGetUdtViaMember(this.IecplIdent, out udt);
        }

        public override bool HasMember
        {
            get
            {
                // Unlike HasDataMember, this does not check whether the member's block is being
                // deleted or already deleted.
                return this.IecplIdent.GetMember() != null;
            }
        }
        
        public override IFDataMember Member
        {
            get
            {
                return this.GetDataMemberInternal();
            }
        }
    }
}
