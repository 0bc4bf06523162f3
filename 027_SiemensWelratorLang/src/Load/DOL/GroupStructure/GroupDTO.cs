/*
 * Holds one node of a group tree: its name, an optional parent link, a child list that starts
 * empty and the element online IDs it was given. The constructor does not add the new node to its
 * parent's child list, so callers must link both directions.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure
{
    internal class GroupDTO
    {
        public string GroupName { get; }

        public GroupDTO Parent { get; }

        public bool HasParent => Parent != null;

        private readonly IList<GroupDTO> m_ChildGroups;

        private readonly IList<OnlineID> m_OnlineIds;

        public GroupDTO(
            string groupName,
            IList<OnlineID> onlineIds,
            GroupDTO parent)
        {
            GroupName = groupName;

            m_ChildGroups = new List<GroupDTO>();
            // Stores the caller's list reference as is, so later changes to that list show through
            // GetElementOnlineIds.
            m_OnlineIds = onlineIds;
            Parent = parent;
        }

        /// <summary>
        /// Returns the live list, which is the only way the shown code lets children be added.
        /// </summary>
        public IList<GroupDTO> GetChildGroups()
        {
            return m_ChildGroups;
        }

        public IList<OnlineID> GetElementOnlineIds()
        {
            return m_OnlineIds;
        }
    }
}
