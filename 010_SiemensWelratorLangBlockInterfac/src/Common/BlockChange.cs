using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Base;
using Siemens.Welrator.Lang.Base.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.Internal.Impl;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.Blockchanges;
using Siemens.Welrator.Lang.Common.DOLExternal.Blockchanges;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using AccessPath = Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    /// <summary>
    /// Deleted-member event data. The parent is resolved lazily from the declaration unless the
    /// deleted member was supplied.
    /// </summary>
    internal sealed class DeletedEventArgsEx : DeletedEventArgs
    {
        readonly string m_MemberName;
        IMemberContainer m_Parent;

        private IDeclaration Declaration { get; }

        /// <summary>
        /// Gets the parent of the subtree that contains the deleted member as a member. 
        /// This property only is valid during the callback. When the callback has returned,
        /// the parent is normally no longer available.
        /// </summary>
        public override IMemberContainer ParentContainer
        {
            get
            {
                if (m_Parent == null)
                {
                    // The structural view is built from the declaration as it is during the
                    // callback. Once the callback returns, the lookup may fail or give another
                    // member.
                    IMemberStructuralView sv = Declaration.CreateStructuralView(ViewElements.Start | ViewElements.UdtConstsAndName);

                    // The root ID maps to the view itself, because Find is used only for real
                    // members.
                    m_Parent = ParentID == MemberID.Root ? sv : sv.Find(ParentID);
                }
                
                return m_Parent;
            }
        }

        /// <summary>
        /// Gets an enumerable of all names in the access path, 
        /// not for array elements and array components, e.g. for the following member
        /// A.x1.y1.nn[i,j].z1[index]
        /// the enumeration will be 
        /// "A", "x1", "y1", "nn" 
        /// </summary>
        public override IEnumerable<string> MemberNamePath 
        {
            get 
            {
                // A top-level member (depth 1) yields only its own name, so no parent path is
                // built.
                if (MemberID.Depth > 1)
                {
                    AccessPath ap = AccessPath.FromMember(ParentContainer);

                    foreach (AccessPathPart pathPart in ap)
                    {
                        yield return pathPart.Name;
                    }
                }

                yield return m_MemberName;
            }
        }

        /// <summary>
        /// Initializes a new instance of DeletedEventArgsEx
        /// </summary>
        public DeletedEventArgsEx(IDeclaration decl, MemberID parentID, MemberID deletedMemberID, string memberName, IMember deletedMember = null, EventCause cause = EventCause.User)
          :base(parentID, deletedMemberID, cause)
        {
            if (decl == null) throw new ArgumentNullException(nameof(decl));
            // Null and empty names are both rejected, and both are reported as
            // ArgumentNullException.
            if (memberName.IsEmpty()) throw new ArgumentNullException(nameof(memberName));

            Declaration = decl;

            m_MemberName = memberName;
            if(deletedMember != null)
            {
                m_Parent = deletedMember.Parent;
            }
        }
        
        /// <summary>
        /// to get at access to all the type vars deleted
        /// </summary>
        public override IEnumerable<MemberID> EnumerateArrayMemberIds()
        {
            // Array element IDs are enumerated against the declaration, because the deleted member
            // itself may no longer exist.
            ArrayElementEnumeratorID tEnum = new ArrayElementEnumeratorID(Declaration, MemberID.IdPathNoClone);

            return tEnum.AllMemberIDs();
        }
    }

    /// <summary>
    /// Represents subscribed changes of blocks.
    /// </summary>
    internal sealed class ChangedEventArgsEx : ChangedEventArgs
    {
        readonly IDeclaration   m_Declaration;
        IMember                 m_Member;
        
        /// <summary>
        /// member must not be null, because its MemberID is read before the body runs.
        /// </summary>
        public ChangedEventArgsEx(IMember member, MemberProperty memberProperty, EventCause cause = EventCause.User, object oldValue = null, object newValue = null) 
            : base(memberProperty, member.MemberID, oldValue, newValue, cause)
        {
            m_Member = member;
            m_Declaration = Utilities.GetDeclaration(member);
        }

        public ChangedEventArgsEx(IDeclaration decl, MemberID memberID, MemberProperty memberProperty, EventCause cause = EventCause.User, object oldValue = null, object newValue = null)
            : base(memberProperty, memberID, oldValue, newValue, cause)
        {
            m_Declaration = decl;
        }
        
        /// <summary>
        /// Reports a change on the declaration itself, using its own MemberID.
        /// </summary>
        public ChangedEventArgsEx(IDeclaration decl, MemberProperty memberProperty, EventCause cause = EventCause.User)
            : this(decl, decl.MemberID, memberProperty, cause, null, null)
        {   
        }

        public ChangedEventArgsEx(IDeclaration decl, MemberID memberID, MemberProperty memberProperty, bool rootWasExchanged,
            EventCause cause = EventCause.User, object oldValue = null, object newValue = null)
            : base(memberProperty, memberID, oldValue, newValue, cause, rootWasExchanged)
        {
            m_Declaration = decl;
        }

        public ChangedEventArgsEx(IDeclaration decl, MemberProperty memberProperty, bool rootWasExchanged, EventCause cause = EventCause.User)
            : this(decl, decl.MemberID, memberProperty, rootWasExchanged, cause, null, null)
        {
        }

        /// <summary>
        /// Gets the member on which the change event was called.
        /// </summary>
        /// <value>IMember</value>
        public override IMember Member
        {
            // The member is looked up lazily and cached. The private data view is tried first, and
            // the structural view only when that finds nothing. It can still stay null, and then
            // the lookup is repeated on every get.
            get     
            {
                if (m_Member == null)
                {
                    MemberAccess.MemberDataView view = Utilities.CreateDataView(m_Declaration, PEViewProvider.FullMember);
                    m_Member = view.FindPrivate(MemberID);

                }
                if(m_Member == null)
                {
                    IMemberStructuralView view = m_Declaration.CreateStructuralView(PEViewProvider.FullMember);
                    m_Member = view.Find(MemberID);
                }
                return m_Member;
            }
        }

        public override IEnumerable<MemberID> EnumerateArrayMemberIds()
        {
            ArrayElementEnumeratorID tEnum = new ArrayElementEnumeratorID(m_Declaration, MemberID.IdPathNoClone);

            return tEnum.AllMemberIDs();
        }

    }

    /// <summary>
    /// Represents subscribed changes.
    /// </summary>

    internal sealed class AddedEventArgsEx : AddedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of AddedEventArgsEx.
        /// </summary>
        /// <param name="parentID">ID of the added member's parent</param>
        /// <param name="member">added member</param>
        /// <param name="cause">cause of notification</param>
        /// <param name="position">the position at which the element was added or inserted respectively.</param>
        /// <param name="tagObject">an optional tag</param>
        public AddedEventArgsEx(MemberID parentID, IMember member, EventCause cause, int position, object tagObject = null) : base(parentID, member, cause, position, tagObject)
        {
        }

        /// <summary>
        /// to get a enumerator of all type vars
        /// </summary>
        public override IEnumerable<MemberID> EnumerateArrayMemberIds() 
        {
            // Enumerates from the added member, which is present in the interface when the event
            // is raised.
            ArrayElementEnumeratorID tEnum = new ArrayElementEnumeratorID(this.Member);

            return tEnum.AllMemberIDs();
        }
    }
}
