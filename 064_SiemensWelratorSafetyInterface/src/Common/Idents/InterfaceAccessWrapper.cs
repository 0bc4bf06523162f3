/*
 * Wraps an interface access ident so safety code can read its data block name, member, offsets,
 * access path and UDT. Common dependencies go to MemberAccessIdentBase, while the block interface
 * factory and syntax check are stored here for member lookups. The data block comes from the base
 * lookup, which resolves only idents that are data blocks themselves, and index idents come from
 * the cached list in the base class.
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

    internal class InterfaceAccessWrapper : MemberAccessIdentBase<IInterfaceAccess>, IInterfaceAccessWrapper
    {
        public InterfaceAccessWrapper(IInterfaceAccess ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IBlockInterfaceFactory blockInterfaceFactory, ISyntaxCheck syntaxCheck, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
        {
            // These two are assigned here because the base constructor does not take them; member
            // lookups in the base class need both.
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
            // Same pattern as the global access wrapper but with the InterfaceAccess flag;
            // MultiInstanceAccess is added for a multi-instance FB top type.
            return IdentKind.InterfaceAccess | IdentKind.DataAccess | GetMultiFBIdentKind(this.IecplIdent);
        }

        public string DbName
        {
            get
            {
                // No ident state is checked, unlike the global access wrapper; an empty string is
                // returned whenever no data block resolves.
                if (!this.HasDataBlockBase)
                {
                    return string.Empty;
                }

                return this.DataBlockBase.Name;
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
                // Requires a member; HasMember tells whether GetMember returns one.
                return IecplIdent.GetMember().Section;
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
                // Depends on the ident's TopType, not on the OperandType that HasUdt checks.
                return IecplIdent.TopType == TypeClass.UserType;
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
            // Names are read straight from the ident's access objects rather than through the
            // wrappers.
            return this.IecplIdent.AccessObjects.Select(t => t.Name);
        }

        public IEnumerable<IAccessObjectWrapper> AccessObjects
        {
            get
            {
                // Select is deferred, so each enumeration creates the wrappers anew through
                // BlCommonFactory.
                return this.IecplIdent.AccessObjects.Select(t => this.BlCommonFactory.CreateAccessObjectWrapper(t));
            }
        }

        public override bool TryGetUdt(out IUdt udt)
        {
            // Uses the shared member-based lookup, so a UDT is found only for a member whose
            // external type is UserTypeData.
            return this.TryGetUdtViaMember(this.IecplIdent, out udt);
        }

        public override bool HasMember
        {
            get
            {
                // Only checks for a member; HasDataMember also rejects members of blocks being
                // deleted or deleted.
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
