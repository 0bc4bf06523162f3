/*
 * Keeps an offline tag of a controller target from sharing an address range and local identifier
 * with an online tag of a different name. The first lookup builds an index of the offline tags
 * once, grouped by address range and then by local identifier. ResolvePossibleAmbiguities walks
 * the online tags. Whenever the offline tag at the same range and identifier has another name,
 * that offline tag gets a new identifier from the tag service and is moved in the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Nicknames;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.SplTagService.DOLInternal
{
    public class TagLidAmbiguityResolverOffline
    {
        private readonly ICoreObject m_OfflineTarget;
        private readonly ISplTagService m_TagService;
        private Dictionary<WelratorAddressRange, Dictionary<UInt32, IBLTag>> m_AllOfflineTagsByLid;

        protected IWorkingContext WorkingContext
        {
            get { return m_OfflineTarget.GetWorkingContext(); }
        }

        /// <summary>
        /// Tags whose range maps to None are left out of the index and are never matched. Add
        /// throws if two offline tags share both a range and an identifier.
        /// </summary>
        private Dictionary<WelratorAddressRange, Dictionary<uint, IBLTag>> AllOfflineTagsByLid
        {
            get
            {
                if (m_AllOfflineTagsByLid == null)
                {
                    IList tags = m_TagService.FindControllerTargetTags(m_OfflineTarget, m_OfflineTarget.Context.Meta.GetObjectType(EAMTZTagData.FullName));
                    m_AllOfflineTagsByLid = new Dictionary<WelratorAddressRange, Dictionary<uint, IBLTag>>();
                    foreach (IBLTag tag in tags)
                    {
                        var addressRange = tag.GetAddressRange().ToWelratorAddressRange();
                        if (addressRange != WelratorAddressRange.None)
                        {
                            Dictionary<uint, IBLTag> tagsByLid;
                            if (!m_AllOfflineTagsByLid.TryGetValue(addressRange, out tagsByLid))
                            {
                                tagsByLid = new Dictionary<uint, IBLTag>();
                                m_AllOfflineTagsByLid.Add(addressRange, tagsByLid);
                            }
                            tagsByLid.Add(tag.LocalIdentifier, tag);
                        }
                    }
                }
                return m_AllOfflineTagsByLid;
            }
        }

        public TagLidAmbiguityResolverOffline(ICoreObject offlineTarget, ISplTagService tagService)
        {
            m_OfflineTarget = offlineTarget;
            m_TagService = tagService;
        }

        public void ResolvePossibleAmbiguities(IEnumerable<Automation.DomainServices.IBLTag> onlineTags)
        {
            foreach (var onlineTag in onlineTags)
            {
                AdjustOfflineTagIfNecessary(onlineTag.Name, onlineTag.GetAddressRange().ToWelratorAddressRange(), onlineTag.LocalIdentifier);
            }
        }

        protected void AdjustOfflineTagIfNecessary(string onlineTagName, WelratorAddressRange onlineAddressRange, uint onlineLid)
        {
            IBLTag offlineTag = FindOfflineTag(onlineAddressRange, onlineLid);
            // Names are compared ignoring case. For online "Motor" at range X, identifier 5, an
            // offline "motor" there counts as the same tag and nothing changes, while an offline
            // "Pump" there gets a new identifier.
            if (offlineTag != null && !offlineTag.Name.Equals(onlineTagName, StringComparison.InvariantCultureIgnoreCase))
            {
                m_TagService.AssignUniqueLocalIdentifier(offlineTag);
                // The field is already built at this point, because FindOfflineTag went through
                // the property and found this range. The entry moves to the new identifier, so a
                // later online tag carrying that identifier is checked against this tag.
                var tagsByLid = m_AllOfflineTagsByLid[onlineAddressRange];
                tagsByLid.Remove(onlineLid);
                tagsByLid.Add(offlineTag.LocalIdentifier, offlineTag);
            }
        }

        private IBLTag FindOfflineTag(WelratorAddressRange addressRange, uint lid)
        {
            IBLTag offlineTag = null;
            Dictionary<uint, IBLTag> tags;
            // Returns null when either the range or the identifier is missing from the index.
            if (AllOfflineTagsByLid.TryGetValue(addressRange, out tags))
            {
                tags.TryGetValue(lid, out offlineTag);
            }
            return offlineTag;
        }
    }
}
