using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Event that is sent when user interface member is deleted.
    /// </summary>
    [PublicUse]
    public abstract class DeletedEventArgs : SingleEventArgs
    {
        private readonly MemberID m_ParentID;

        #region Properties

        /// <summary>
        /// The container from which the underlying member has been deleted.
        /// </summary>
        public abstract IMemberContainer ParentContainer { get; }

        public abstract IEnumerable<string> MemberNamePath { get; }

        /// <summary>
        /// Gets the parent ID of the deleted member.
        /// </summary>
        public MemberID ParentID
        {
            // The debugger steps over this getter.
            [DebuggerStepThrough]
            get { return m_ParentID; }
        }
        #endregion

        /// <summary>
        /// The base MemberID is the deleted member. The parent is captured separately, and
        /// subclasses supply ParentContainer and MemberNamePath.
        /// </summary>
        internal DeletedEventArgs(MemberID parentID, MemberID deletedMemberID, EventCause cause)
            : base(deletedMemberID, cause)
        {
            m_ParentID = parentID;
        }
    }

}
