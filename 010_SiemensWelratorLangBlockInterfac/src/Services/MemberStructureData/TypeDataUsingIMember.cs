/*
 * Adapts an ITypeData to IUnifiedTypeData while carrying an optional owning IMember. Array element
 * types are wrapped again with the same owner. For a supported user type that does not come from
 * the system library, the version GUID is read through that owner instead of from the version
 * element.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.MemberStructureData
{
    internal sealed class TypeDataUsingIMember : TypeDataBase
    {
        private IMember Owner { get; }

        public TypeDataUsingIMember(ITypeData typeData, IMember owner = null) : base(typeData, owner)
        {
            Owner = owner;
        }

        public override IUnifiedTypeData ElementTypeData
        {
            get
            {
                if (!IsArray)
                {
                    return null;
                }

                return new TypeDataUsingIMember(TypeData.ElementType, Owner);
            }
        }

        public override Guid VersionGuid
        {
            get
            {
                // Owner may be null here, since the constructor defaults it to null.
                if (!IsDerivedFromSystemLibrary && IsUserTypeVersionGuidSupported)
                {
                    return MemberStructureDataUtil.ReadUserTypeVersionGUID(Owner);
                }
                return GetVersionGuidFromVersionElement();
            }
        }
    }
}
