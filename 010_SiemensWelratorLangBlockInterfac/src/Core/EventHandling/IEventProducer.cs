using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

#pragma warning disable 618

namespace Siemens.Welrator.Lang.BlockInterface.Core.EventHandling
{
    /// <summary>
    /// Raises interface change events; added and changed events may be collected and fired later.
    /// </summary>
    internal interface IEventProducer
    {
        #region member list modification API via MC-A_MC calls

        /// <summary>
        /// Raises a membersAdded event for the interface
        /// Used for Add etc.
        /// </summary>
        /// <param name="parentId">The MemberID of the parent element. The new member will be added in it.</param>
        /// <param name="position">position of inserted member</param>
        /// <param name="member">the member (or member subtree) which has been added. This is a live&borrowed object</param>
        /// <param name="tagObject">extra information (e.g. caution)</param>
        /// <param name="cause">Event cause</param>
        void RaiseAddedEvent(MemberID parentId, IMember member, EventCause cause, int position = 0, object tagObject = null, MemberID oldId = default(MemberID));

        #region member list modification API: membersChanged

        /// <summary>
        /// Raises a membersChanged event for the interface
        /// We deviate from the usual event pattern here, because we have to see and modifiy e.Cancel.
        /// In the future, with .NET 2.0 we could just use the default event pattern, since rationale for the v.1.1 pattern was to have control of this property
        /// </summary>
        /// <param name="e">The EventArgs of the change (property names, old & new value and ids etc.)</param>
        void RaiseChangedEvent(ChangedEventArgs e);
        /// <summary>
        /// Raises a membersChanged event for the interface (evtl. helper method)
        /// Used for Rename,Check,Comment etc.
        /// </summary>
        /// <param name="memberId">The MemberID of the member which has been changed</param>
        /// <param name="property">The property name of the member which has been changed (None: not one property)</param>
        /// <param name="cause">event cause</param>
        void RaiseChangedEvent(MemberID memberId, MemberProperty property = MemberProperty.None, EventCause cause = EventCause.Internal);

        #endregion

        #region member list modification API: membersDeleted

        /// <summary>
        /// Raises a membersDeleted event for the interface
        /// </summary>
        /// <param name="e">members which has been deleted. This is a live&borrowed object</param>
        void RaiseDeletedEvent(DeletedEventArgs e);

        #endregion

        #region event fireing

        /// <summary>
        /// Causes all the collected Events to be fired and cleared
        /// </summary>
        void FireCollectedEvents();

        /// <summary>
        /// Causes the collected Events for a specific member ID to be fired and removed from the collected events.
        /// </summary>
        /// <param name="memberId">The MemberID of the member for which the events have to be fired. Only the events related to the member will be fired.</param>
        void FireCollectedEventsBeforeIdChange(MemberID memberId);

        /// <summary>
        /// Returns whether or not there are Events waiting to be fired.
        /// </summary>
        bool HasCollectedEvents { get; }
        #endregion

        #region data layout modification

        /// <summary>
        /// Must be called by the implementor each time it changes the data layout
        /// while still having the same interface signature ...
        /// </summary>
        /// <param name="eventCause">may give a hint, why the change has been occured (e.g. INTERNAL)</param>
        void RaiseOffsetsChangedEvent(EventCause eventCause = EventCause.Internal);

        /// <summary>
        /// Event for error changes.
        /// </summary>
        /// <param name="key">Key for unique error identification.</param>
        /// <param name="error"> The changed error state. When null, the key corresponds to an error which no longer exists.</param>
        void RaiseErrorsChangedEvent(ErrorKey key, ICompileMessage error);

        #endregion
        #region convenient event handling
        /// <summary>
        /// Lets callers skip building events when no clients are listening.
        /// </summary>
        bool ClientsRegistered { get; }
        bool ErrorStoreClientsRegistered { get; }
        #endregion
        #endregion
    }
}
