namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Event that is sent when user interface member is added.
    /// </summary>
    [PublicUse]
    public abstract class AddedEventArgs : SingleEventArgs
    {
        private readonly IMember m_Member;

        private readonly MemberID m_ParentID;
        /// <summary>
        /// The position is stored as given, with no range check.
        /// </summary>
        private readonly int m_Position;

        private readonly object m_TagObject;

        #region Properties

        /// <summary>
        /// Gets the member that was added.
        /// </summary>
        public IMember Member
        {
            get { return m_Member; }
        }

        /// <summary>
        /// Gets the member ID of the parent of the member that was added.
        /// </summary>
        public MemberID ParentID
        {
            get { return m_ParentID; }
        }

        /// <summary>
        /// Gets the parent of the member that was added.
        /// </summary>
        public IMemberContainer Parent
        {
            get
            {
                // Read live from the member, so this is the member's current parent. ParentID is
                // the value captured when the event was created.
                return m_Member.Parent;
            }
        }

        /// <summary>
        /// Gets the position of the new member in the parent container.
        /// </summary>
        public int Position
        {
            get { return m_Position; }
        }

        /// <summary>
        /// Only for internal use
        /// </summary>
        public object Tag
        {
            get { return m_TagObject; }
        }

        #endregion

        /// <remarks>
        /// This Property is only relevant in case of a Copy/Paste operation, because then
        /// this event is raised by the HASB. Only HASB can answer the question
        /// of wheter this event is coming from a paste operation. In all other cases
        /// this Property is null (so <see cref="Member.IdBeforeIdChange"/> has to be used).
        /// </remarks>
        public MemberID IdBeforeIdChange { get; internal set; }

        /// <summary>
        /// base reads member.MemberID before the body runs, so a null member throws here.
        /// </summary>
        internal AddedEventArgs(MemberID parentID, IMember member, EventCause cause, int position, object tagObject = null) : base(member.MemberID, cause)
        {
            m_Member = member;
            m_ParentID = parentID;
            m_Position = position;
            m_TagObject = tagObject;
        }

        /// <summary>
        /// Returns a string representation of the <see cref="AddedEventArgs"/> object.
        /// </summary>
        /// <returns>The string representation of the <see cref="AddedEventArgs"/> object.</returns>
        public override string ToString()
        {
            return "AddedEventArgs: " + base.ToString();
        }
    }

}
