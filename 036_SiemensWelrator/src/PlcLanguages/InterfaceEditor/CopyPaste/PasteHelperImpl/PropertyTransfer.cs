/*
 * Applies the copied properties of one data entry to one member: value, comments, set point and
 * Udas through the single-value transfers, then element values and comments when the member is an
 * array. Every transfer comes from the services object, so the behaviour used here is whatever it
 * supplies. A null member or null data makes the call a no-op.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class PropertyTransfer : IPropertyTransfer
    {
        private readonly IServices m_Services;

        internal PropertyTransfer(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }

            m_Services = services;
        }
        public void HandleMember(IMember member, MemberData memberData)
        {
            if (member == null || memberData == null)
            {
                return;
            }
            
            // Each single transfer checks for itself whether the member allows that property to
            // change, so one read-only property does not stop the others.
            m_Services.ValueTransfer.Transfer(member, memberData.Value);
            m_Services.CommentTransfer.Transfer(member, memberData.CommentDictionary);
            m_Services.SetPointTransfer.Transfer(member, memberData.SetPoint);
            m_Services.UdasTransfer.Transfer(member, memberData.UdaDictionary);

            HandleElementaryArray(member, memberData);
        }

        private void HandleElementaryArray(IMember member, MemberData memberData)
        {
            // A null lookup means the member is not an array eligible for element transfer, so
            // ArrayValues and ArrayComments are ignored.
            IArrayMemberLookup arrayMemberLookup = m_Services.TryCreateArrayMemberLookup(member, memberData);
            if (arrayMemberLookup == null)
            {
                return;
            }

            IDictionary<string, string> arrayValues = memberData.ArrayValues;
            if (arrayValues != null)
            {
                foreach (KeyValuePair<string, string> pair in arrayValues)
                {
                    // Keys are element IDs under the copied array's path; the lookup rewrites them
                    // to the target array, and whatever it returns is passed on, with the value
                    // and comment transfers returning early on a null member.
                    IMember loadedArrayMember = arrayMemberLookup.Lookup(pair.Key);
                    m_Services.ValueTransfer.Transfer(loadedArrayMember, pair.Value);
                }
            }

            IDictionary<string, IDictionary<string, string>> arrayComments = memberData.ArrayComments;
            if (arrayComments != null)
            {
                foreach (KeyValuePair<string, IDictionary<string, string>> pair in arrayComments)
                {
                    IMember loadedArrayMember = arrayMemberLookup.Lookup(pair.Key);
                    m_Services.CommentTransfer.Transfer(loadedArrayMember, pair.Value);
                }
            }
        }

        internal interface IServices
        {
            ISinglePropertyTransfer<string> ValueTransfer { get; }
            ISinglePropertyTransfer<IDictionary<string, string>> CommentTransfer { get; }
            ISinglePropertyTransfer<bool> SetPointTransfer { get; }
            ISinglePropertyTransfer<IDictionary<string, string>> UdasTransfer { get; }
            IArrayMemberLookup TryCreateArrayMemberLookup(IMember member, MemberData memberData);
        }
    }
}
