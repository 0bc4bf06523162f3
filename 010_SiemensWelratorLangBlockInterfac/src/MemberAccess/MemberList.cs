/*
 * Exposes the children of a MemberContainer as a list that is built lazily from the parent's real
 * members and kept in m_Data until the parent's member view reports a different view version or
 * Refresh clears it. A parent that is a string but not an array gets a null placeholder at index
 * 0, so every lookup that scans the list skips null entries. Name and section lookups usually go
 * to the parent's XML structural part and wrap the line found in a new MemberNav or SectionMember.
 * Removal edits only the cached list, and creating a member through CreationParameters always
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.Basics.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Notification;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    [DebuggerDisplay("children of {m_Parent.Name} ({m_Parent.MemberID}) count={m_Data.Count}")]
    internal sealed class MemberList : IMemberList
    {
        private readonly MemberContainer m_Parent;
        /// <summary>
        /// Stays null until Data is first read and again after Refresh; Remove treats null as
        /// nothing to remove.
        /// </summary>
        private PEList<IMember> m_Data; // Lazy init
        /// <summary>
        /// View version that m_Data was built against; Data compares it with the view's current
        /// version on every access.
        /// </summary>
        private UInt16 m_ViewVersion; // Lazy

        /// <summary>
        /// Basis variable.
        /// </summary>
        /// <returns>Base variable or null if the container is the basis.</returns>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public MemberContainer Parent { get { return m_Parent; } }

        private bool ContainsCharOfString
        {
            get
            {
                // Special handling for S7 string
                // NOTE: Array[..] of string, must not expose an additional member!
                ITypeDataPrivate typeData = m_Parent.TypeDataPrivate;
                // When true, Data reserves index 0 for a null entry, so Count is one more than the
                // number of real members.
                return typeData.IsAnyString && !typeData.IsArray;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the member list is read-only.
        /// Thread-safeness (RFP3_251842): Yes
        /// </summary>
        public bool IsReadOnly { get { return !m_Parent.IsChangeable(MemberProperty.RenameIsSupported); } }

        public MemberList(MemberContainer parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            m_Parent = parent;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PEList<IMember> Data
        {
            get
            {
                // The cached list is reused only if it exists and the view version has not changed
                // since it was built or last stamped by Insert.
                if (m_Data != null && m_ViewVersion == m_Parent.MemberViewPrivate.GetViewVersion())
                    return m_Data;

                // Lazy init
                IMemberViewPrivate memberView = m_Parent.MemberViewPrivate;
                m_ViewVersion = memberView.GetViewVersion();
                // On a rebuild the old list's capacity is reused so a list of similar size need
                // not grow again; a first build starts at 8.
                PEList<IMember> list = new PEList<IMember>(m_Data != null ? m_Data.Capacity : 8);

                if (ContainsCharOfString)
                {
                    list.Add(null); // Add virtual member for display purposes
                }

                using (var enumerator = m_Parent.GetEnumeratorForRealMembers())
                {
                    while (enumerator.MoveNext())
                    {
                        var member = enumerator.Current;
                        list.Add(member);

                        // We don't want to resolve all tree nodes within MemberList.GetEnumerator
                        // Because this would slow down some view e.g. PathToMemberView first cascade.
                        ((Member)member).MemberListBackRef = this;
                    }
                }
            
                m_Data = list;
                return m_Data;
            }
        }
        
        public bool Contains(IMember item)
        {
            return Data.Contains(item);
        }

        public void CopyTo(IMember[] array, int arrayIndex)
        {
            Data.CopyTo(array, arrayIndex);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Count { get { return Data.Count; } }

        public int IndexOf(IMember item)
        {
            // A null item yields -1 even when the null placeholder sits at index 0.
            if (item == null)
                return -1;
            
            int index = Data.IndexOf(item);
            if (index != -1)
                return index;

            // If reference lookup fails, the item is matched by MemberID, so another object for
            // the same member is still found.
            return IndexOf(item.MemberID);
        }

        public int IndexOf(MemberID itemID)
        {
            var data = Data;
            // Scans from the end, so with duplicate IDs the highest index wins.
            int index = data.Count;
            while (--index >= 0)
            {
                if (data[index] != null && data[index].MemberID == itemID)
                    return index;
            }
            return -1;
        }

        public IMember this[int index]
        {
            get { return Data[index]; }
            // The setter always throws; members can be added or removed but not replaced.
            set { throw new NotSupportedException("Replacing a member is not supported"); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool ICollection<IMember>.IsReadOnly { get { return IsReadOnly; } }

        void ICollection<IMember>.Add(IMember item)
        {
            Insert(-1, item);
        }

        public void Insert(int index, IMember item)
        {
            // Only an existing cache is changed; if none exists, the next Data read builds the
            // list from the parent's real members.
            if (this.m_Data != null)
                this.m_Data.Insert(index, item);
            // Stamping the current view version makes Data treat the edited list as current, so
            // the inserted item survives a version change that happened before this call.
            m_ViewVersion = this.Parent.MemberViewPrivate.GetViewVersion();
        }

        public IMember Add(CreationParameters creationParameters)
        {
            return Insert(-1, creationParameters);
        }

        public IMember Insert(int index, CreationParameters creationParameters)
        {
            // Always throws, so Add(CreationParameters) always throws as well.
            throw new InvalidOperationException();
        }

        bool IMemberList.Swap(IMember firstMember, IMember secondMember)
        {
            // Delegates to the parent; this list's cache is not reordered here.
            return Parent.SwapMember(firstMember, secondMember);
        }

        public void RemoveAt(int index)
        {
            // Reading Data may rebuild the list first, so the index refers to the current view
            // version.
            IMember item = Data[index];
            Remove(item);
        }

        /// <summary>
        /// Removes the member from the Parent block and the MemberList without knowing its underlying storage.
        /// This can be called upon e.g. 'This' removal. The member itself is still valid, but it does no
        /// longer find its representation in its 'VirtaulChildren'
        /// </summary>
        public bool Remove(IMember item)
        {
            // Without a cache there is nothing to remove; true is returned and the change count is
            // not touched.
            if (m_Data == null)
                return true;

            bool result = m_Data.Remove(item);

            // The change count is updated even when the item was not in the list.
            Parent.MemberViewPrivate.UpdateChangeCount();
            return result;
        }

        void ICollection<IMember>.Clear()
        {
            // All removals run inside one declaration storage transaction, and removing from the
            // end keeps the remaining indices valid.
            using (((IDeclarationStorage)Parent.Declaration).Transaction())
            {
                while (Data.Count > 0)
                {
                    RemoveAt(Data.Count - 1);
                }
            }
        }

        IMember IMemberList.GetByID(uint id)
        {
            // Only the LastId part of each MemberID is compared, and the first match in list order
            // is returned.
            return Data.Find(m => m != null && m.MemberID.LastId == id);
        }

        IMember IMemberList.this[string memberName]
        {
            get
            {
                // An empty name also throws ArgumentNullException.
                if (string.IsNullOrEmpty(memberName))
                    throw new ArgumentNullException("memberName");

                // fix LAN7B5-6191 & LAN7B5-6382:
                //     if parent member container is array of Dimension,
                //     ignore the 'memberName' and direct returen FindMember.
                // LAN7B5-12114:
                //     Same is true for STRING[] and WSTRING[] array.
                ITypeDataPrivate typeData = Parent.TypeDataPrivate;
                // For array and string parents the name is looked up in the cached list instead of
                // the XML part.
                if (typeData.IsArray || typeData.IsAnyString)
                {
                    return FindMember(memberName);
                }

                ILineContainer lineContainer = Parent.GetLineContainer();
                IXmlStructuralPartBase xmlParentPart = lineContainer.ChildrenPart;

                // special fix for LAN7B5-17337 & LAN7B5-17450
                if (xmlParentPart is XmlBlockPart || xmlParentPart is XmlDBPart)
                {
                    // need to skip check if parent is a FB
                    if (Parent.MemberViewPrivate.CanShow(ViewElements.Lines))
                    {
                        return FindMember(memberName);
                    }
                }

                // Otherwise the name is looked up in the parent's XML part; on a miss the UDT
                // entity name, then "Base", then the Static section are tried in that order before
                // null is returned.
                IXmlPartLine child = xmlParentPart.FindMemberByName(memberName);
                if (child == null)
                {
                    IMemberViewPrivate memberView = Parent.MemberViewPrivate;
                    if (memberView.Declaration.BlockTypeFamily == BlockTypeFamily.UDTSource && ((INamespaceInfo)memberView.Declaration).EntityName.Equals(memberName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return FindMember(memberName);
                    }
                    
                    if ("Base".Equals(memberName, StringComparison.OrdinalIgnoreCase) && memberView.CanShow(ViewElements.DbBase) && lineContainer.BaseBlock != null)
                    {
                        // "Base" resolves only when the view can show the DB base and the line
                        // container has a base block.
                        return new MemberNav(Parent, (IXmlPartLine)lineContainer.BaseBlock, 49);
                    }
                    
                    if (Parent is IMemberView && memberName.Equals(MemberUtilities.AsString(Section.Static), StringComparison.OrdinalIgnoreCase)
                        && memberView.Declaration.BlockTypeFamily == BlockTypeFamily.DataBlock && xmlParentPart is XmlDBPart)
                    {
                        // "Static" resolves only when the parent itself is a member view of a data
                        // block backed by an XML DB part.
                        return new SectionMember(memberView, xmlParentPart);
                    }

                    return null;
                }

                // Section lines are never returned as named members here.
                if (child.IsSection)
                    return null;

                // In a section part, a line found under another line container is rejected, so
                // only direct children match.
                if (xmlParentPart is XmlSectionPart && child.Parent != lineContainer) // only direct children
                    return null;
                
                // A new wrapper is created on each call, so two lookups of the same name give
                // different objects.
                return new MemberNav(Parent, child);
            }
        }

        private IMember FindMember(string memberName)
        {
            // Name comparison ignores case, and the null placeholder is skipped.
            return Data.Find(m => m != null && m.Name.Equals(memberName, StringComparison.OrdinalIgnoreCase));
        }

        IMember IMemberList.GetBySection(Section section)
        {
            IMemberViewPrivate memberView = Parent.MemberViewPrivate;
            // Sections are returned only when the view shows lines.
            if (!memberView.CanShow(ViewElements.Lines))
                return null;

            IXmlStructuralPartBase xmlParentPart = Parent.GetLineContainer().ChildrenPart;

            if (xmlParentPart is XmlBlockPart)
            {
                XmlPartLine xmlSection = null;

                // With a single line, that line is returned only if it belongs to the requested
                // section.
                if (xmlParentPart.TotalMemberCount == 1)
                {
                    xmlSection = xmlParentPart.LineCollection[0];
                    if(xmlSection.Section != section)
                        return null; // We return members only if there are explicitly defined sections in order to keep database backwards compatibility
                }
                else if(section >= Section.Input)
                {
                    LineCollection col = xmlParentPart.LineCollection;
                    // The fast path assumes the lines are ordered by section, starting with Input
                    // at position 0; for example (int)section == 3 checks col[2] first.
                    if ((int)section-1 < col.Count)
                    {
                        xmlSection = col[(int)section - 1];
                    }

                    // If the guessed slot is missing or holds another section, the collection is
                    // scanned from the end.
                    if (xmlSection == null || xmlSection.Section != section)
                    {
                        xmlSection = null;
                        // Fast lookup with index didn't work -> iterate the whole collection
                        int index = col.Count;
                        while (--index >= 0)
                        {
                            if (col[index].Section == section)
                            {
                                xmlSection = col[index];
                                break;
                            }
                        }
                    }
                }

                if (xmlSection != null)
                    return new SectionMember(Parent, xmlSection);
                return null;
            }

            // A DB part yields its Static section unless the block is an instance data block.
            if (xmlParentPart is XmlDBPart && section == Section.Static && memberView.BlockDeclaration.BlockTypeFamily != BlockTypeFamily.InstanceDataBlock)
            {
                return new SectionMember(memberView, xmlParentPart);
            }
            
            return null;
        }

        string IMemberList.GetUniqueName(string hint)
        {
            IXmlStructuralPartBase xmlParentPart = Parent.GetLineContainer().ChildrenPart;
            string uniqueName = xmlParentPart.GetUniqueName(hint);
            // The assertion runs only in debug builds; release builds return whatever the XML part
            // produced.
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(uniqueName));
            return uniqueName;
        }

        /// <summary>
        /// Removes the cached members lists so they have to be created again.
        /// Thread-safeness (RFP3_251842): Yes
        /// </summary>
        public void Refresh()
        {
            // With m_Data null, the next Data read rebuilds the list whatever the view version is.
            m_Data = null ;
        }

        public IEnumerator<IMember> GetEnumerator()
        {
            // The enumerator runs over the cached list, so it can yield the leading null
            // placeholder.
            return Data.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
