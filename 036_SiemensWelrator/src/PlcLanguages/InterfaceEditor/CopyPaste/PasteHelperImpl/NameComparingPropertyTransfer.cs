/*
 * Pairs child members with copied data by name instead of by position. A call whose member and
 * data share a non-empty name goes straight to the plain transfer. Otherwise each side is checked
 * against names left over from earlier calls on the same instance: a hit is removed and
 * transferred, and a miss is stored until a later call supplies its partner. The pending
 * dictionaries therefore carry state across calls, so the matches an instance finds span all the
 * calls made on it.
 */
namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste.PasteHelperImpl
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal sealed class NameComparingPropertyTransfer : IPropertyTransferExtended
    {
        private readonly IServices m_Services;

        /// <summary>
        /// Members still waiting for copied data of the same name, keyed by member name; entries
        /// left here after the last call are not transferred by this class.
        /// </summary>
        private readonly IDictionary<string, IMember> m_NotMatchedMembers = new Dictionary<string, IMember>();

        private readonly IDictionary<string, MemberData> m_NotMatchedMemberDatas = new Dictionary<string, MemberData>();

        internal NameComparingPropertyTransfer(IServices services)
        {
            if (services == null)
            {
                throw new System.ArgumentNullException(nameof(services));
            }

            m_Services = services;
        }

        public IEnumerable<IMatchingPair> HandleMember(IMember member, MemberData memberData)
        {
            string memberName = member?.Name;
            string memberDataName = memberData?.Name;

            var validMemberName = !string.IsNullOrEmpty(memberName);
            var validMemberDataName = !string.IsNullOrEmpty(memberDataName);

            if (validMemberName && validMemberDataName && memberName == memberDataName)
            {
                return m_Services.PlainPropertyTransfer.HandleMember(member, memberData);
            }

            // Example: members [A, B] with data [B, A]. Call one stores member A and data B; call
            // two finds data B for member B and member A for data A, returning both pairs.
            var result = new List<IMatchingPair>();

            if (validMemberName)
            {
                IMatchingPair matchingPair = HandleNotMatchingMember(member, memberName);

                if (matchingPair != null)
                {
                    result.Add(matchingPair);
                }
            }

            if (validMemberDataName)
            {
                IMatchingPair matchingPair = HandleNotMatchingMemberData(memberData, memberDataName);

                if (matchingPair != null)
                {
                    result.Add(matchingPair);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the plain transfer's first pair when a waiting member matches, or null when the
        /// data is parked instead.
        /// </summary>
        private IMatchingPair HandleNotMatchingMemberData(MemberData memberData, string memberDataName)
        {
            if (m_NotMatchedMembers.Count > 0 && m_NotMatchedMembers.TryGetValue(memberDataName, out IMember notMatchedMember))
            {
                m_NotMatchedMembers.Remove(memberDataName);
                IEnumerable<IMatchingPair> result = m_Services.PlainPropertyTransfer.HandleMember(notMatchedMember, memberData);
                return result?.FirstOrDefault();
            }

            // When a name appears more than once, the first stored entry is kept and later ones
            // with that name are dropped.
            if (!m_NotMatchedMemberDatas.ContainsKey(memberDataName))
            {
                m_NotMatchedMemberDatas.Add(memberDataName, memberData);
            }

            return null;
        }

        private IMatchingPair HandleNotMatchingMember(IMember member, string memberName)
        {
            if (m_NotMatchedMemberDatas.Count > 0 && m_NotMatchedMemberDatas.TryGetValue(memberName, out MemberData notMatchedMemberData))
            {
                m_NotMatchedMemberDatas.Remove(memberName);
                IEnumerable<IMatchingPair> result = m_Services.PlainPropertyTransfer.HandleMember(member, notMatchedMemberData);
                return result?.FirstOrDefault();
            }

            if (!m_NotMatchedMembers.ContainsKey(memberName))
            {
                m_NotMatchedMembers.Add(memberName, member);
            }

            return null;
        }

        internal interface IServices
        {
            IPropertyTransferExtended PlainPropertyTransfer { get; }
        }
    }
}
