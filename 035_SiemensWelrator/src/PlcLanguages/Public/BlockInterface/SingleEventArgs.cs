namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class contains information about events like member creation/deletion, member dimension
    /// change, datatype kind change, alignment change, address information change.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUseAttribute]
    public abstract class SingleEventArgs : System.EventArgs
    {
        /// <summary>
        /// Backlink to member.
        /// </summary>
        private readonly MemberID m_MemberID;

        /// <summary>
        /// Event cause.
        /// </summary>
        private readonly EventCause m_EventCause;

        /// <summary>
        /// Enumerates the array member ids for this event args.
        /// </summary>
        /// <returns>An enumerable with the array member ids.</returns>
        public abstract IEnumerable<MemberID> EnumerateArrayMemberIds();

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleEventArgs"/> class.
        /// </summary>
        /// <param name="memberID">ID of member.</param>
        /// <param name="eventCause">The event cause.</param>
        protected SingleEventArgs(MemberID memberID, EventCause eventCause)
        {
            // Both values are fixed at construction. Only IsFirstEvent and IsLastEvent can change
            // later, and only within the assembly.
            m_MemberID = memberID;
            m_EventCause = eventCause;
        }

        /// <summary>
        /// Gets the member ID of the member that triggers the event.
        /// </summary>
        /// <value>
        /// The member identifier.
        /// </value>
        public MemberID MemberID
        {
            get { return m_MemberID; }
        }

        /// <summary>
        /// Gets the event cause.
        /// </summary>
        /// <value>
        /// The event cause.
        /// </value>
        public EventCause EventCause
        {
            get { return m_EventCause; }
        }

        /// <summary>
        /// True if called from undo/redo process.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is undo process; otherwise, <c>false</c>.
        /// </value>
        public bool IsFromUndoAction
        {
            // True only for EventCause.Undo. Redo is not tested here, despite the summary.
            get { return this.EventCause == EventCause.Undo; }
        }

        /// <summary>
        /// Gets a value indicating whether we are the first of the current event sequence.<br />
        /// Set by the producer of the events, i.e. the BlockInterface.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is first event]; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirstEvent { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether we are the last of the current event sequence.<br />
        /// Set by the producer of the events, i.e. the BlockInterface.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is last event]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLastEvent { get; internal set; }

        /// <summary>
        /// Provides a human readable description of the event arguments.
        /// </summary>
        /// <returns>The short string with message content.</returns>
        public override string ToString()
        {
            // Example output is "<member id> (op=Undo)"; this relies on MemberID not being null.
            return this.MemberID.ToString() + " (op=" + this.EventCause.ToString() + ")";
        }
    }
}
