/*
 * Walks a member tree and its copied data tree side by side, transferring properties level by
 * level. For each parent it picks a pairing strategy once: by position through the plain transfer,
 * or by name once the parent or any ancestor is a non-array struct or enum type. Each valid pair
 * returned is handled recursively with the same flag, so name matching, once switched on, stays on
 * for all deeper levels. The member passed to HandleMember receives no properties here, only its
 * descendants.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class RecursivePropertyTransfer : IPropertyTransfer
    {
        private readonly IServices m_Services;

        public RecursivePropertyTransfer(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            m_Services = services;
        }

        public void HandleMember(IMember member, MemberData memberData)
        { 
            HandleMemberInternal(member, memberData, false);
        }

        private void HandleMemberInternal(IMember member, MemberData memberData, bool isUnderDatatype)
        {
            var children = member?.Children;

            IList<MemberData> sublines = memberData?.Sublines;

            if (children == null || sublines == null)
            {
                return;
            }

            int childrenCount = member.ChildrenCount;
            int sublinesCount = sublines.Count;

            if (childrenCount <= 0 || sublinesCount <= 0)
            {
                return;
            }

            UpdateIsUnderDatatypeFlag(member, ref isUnderDatatype);
            // The strategy is fetched once per parent; since the name-comparing getter returns a
            // new instance each time, its pending names stay limited to this parent's children.
            IPropertyTransferExtended propertyTransfer = GetPropertyTransfer(isUnderDatatype);

            // Iterates up to the longer list: with 3 children and 5 sublines, i = 3 and 4 pass a
            // null member, which yields an invalid pair or only parks the data name.
            int idx = childrenCount >= sublinesCount ? childrenCount : sublinesCount;

            for (var i = 0; i < idx; i++)
            {
                IMember childMember = null;

                if (i < childrenCount)
                {
                    childMember = children[i];
                }

                MemberData childMemberData = null;

                if (i < sublinesCount)
                {
                    childMemberData = sublines[i];
                }

                IEnumerable<IMatchingPair> results = propertyTransfer.HandleMember(childMember, childMemberData);
                
                if (results != null)
                {
                    foreach (IMatchingPair entry in results)
                    {
                        // Only pairs with both sides present are descended into; under name
                        // matching a single call can yield zero, one or two pairs.
                        if (entry?.IsValid == true)
                        {
                            HandleMemberInternal(entry.Member, entry.MemberData, isUnderDatatype);
                        }
                    }
                }
            }
        }

        private IPropertyTransferExtended GetPropertyTransfer(bool isUnderDatatype)
        {
            if (isUnderDatatype)
            {
                return m_Services.NameComparingPropertyTransfer;
            }

            return m_Services.PlainPropertyTransfer;
        }

        private static void UpdateIsUnderDatatypeFlag(IMember member, ref bool isUnderDatatype)
        {
            if (!isUnderDatatype)
            {
                ITypeData typeData = member.TypeData;
                if (!typeData.IsArray)
                {
                    if (typeData.Kind == TypeDataKind.EnumDecl || typeData.Kind == TypeDataKind.StructDecl)
                    {
                        isUnderDatatype = true;
                    }
                }
            }
        }

        internal interface IServices
        {
            IPropertyTransferExtended PlainPropertyTransfer { get; }
            IPropertyTransferExtended NameComparingPropertyTransfer { get; }
        }
    }
}
