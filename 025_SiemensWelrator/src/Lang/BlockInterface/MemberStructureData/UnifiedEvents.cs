using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    // design is a bit complicated, but allows similar code for all block interface versions.
    // some fields and methods are not used at all for some versions.

    /// <summary>
    /// Base class for the unified event args.
    /// </summary>
    public abstract class UnifiedEventArgsBase : EventArgs
    {
        #region Properties

        /// <summary>
        /// Id of affected/added/changed/removed member
        /// </summary>
        public MSDMemberId MemberId { get; private set; }

        /// <summary>
        /// If the notification came from _undo_ of an change
        /// </summary>
        public bool IsFromUndo { get; private set; }

        /// <summary>
        /// Client must fetch/process changes for all declared areas after the FirstEvent
        /// and BEFORE the LastEvent.
        /// </summary>
        public bool IsLastEvent { get; }

        /// <summary>
        /// Client must fetch/process changes for all declared areas after the FirstEvent
        /// and BEFORE the LastEvent.
        /// </summary>
        public bool IsFirstEvent { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="memberId">Id of affected member</param>
        /// <param name="isFromUndo">derived from the information if the event comes from undo notification</param>
        /// <param name="isLastEvent">true if it is the last event in the current notification sequence.</param>
        /// <param name="isFirstEvent">true if it is the first event in the current notification sequence.</param>
        protected UnifiedEventArgsBase(MSDMemberId memberId, bool isFromUndo, bool isLastEvent, bool isFirstEvent)
        {
            // All four values are set once here; MemberId and IsFromUndo have private setters,
            // IsLastEvent and IsFirstEvent are get-only.
            MemberId = memberId;
            IsFromUndo = isFromUndo;
            IsLastEvent = isLastEvent;
            IsFirstEvent = isFirstEvent;
        }

        #endregion
    }

    /// <summary>
    /// Arguments for new member added notifications.
    /// </summary>
    public sealed class UnifiedAddedEventArgs : UnifiedEventArgsBase
    {
        #region Properties
              
        /// <summary>
        /// If the position is set to a nonnegative value it informs about the position
        /// where something was added. There are members where this position is always
        /// set to -1 if the position is not important (f.e. block header, only one member on level, etc.)
        /// Because it's a weakly typed container the exact semantic has to be known.
        /// </summary>
        public int Position { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="memberId">Id of affected member</param>
        /// <param name="position">position of added member (-1 if not relevant)</param>
        /// <param name="isFromUndo">derived from the information if the event comes from undo notification</param>
        /// <param name="isLastEvent">true if it is the last event in the current notification sequence.</param>
        /// <param name="isFirstEvent">true if it is the first event in the current notification sequence.</param>
        public UnifiedAddedEventArgs(MSDMemberId memberId, int position, bool isFromUndo, bool isLastEvent, bool isFirstEvent)
            : base(memberId, isFromUndo, isLastEvent, isFirstEvent)
        {
            // Position stays publicly settable after construction, unlike the values in the base
            // class.
            Position = position;
        }

        #endregion

        #region Overriden .NET methods

        /// <summary>
        /// Returns an debug string representation of this object.
        /// </summary>
        public override string ToString()
        {
            // With position -1 this prints for example "Added (Unified): <id>, pos=-1".
            return "Added (Unified): " + MemberId + ", pos=" + Position;
        }

        #endregion
    }

    /// <summary>
    /// Arguments for member changed notifications
    /// </summary>
    public sealed class UnifiedChangedEventArgs : UnifiedEventArgsBase
    {
        #region Properties

        /// <summary>
        /// The kind of change happened to the member 
        /// </summary>
        public ChangeReason Reason { get; private set; }

        /// <summary>
        /// An old value that can be used in this notification. If empty there is no old value
        /// </summary>
        public string OldValue { get; private set; }

        /// <summary>
        /// A new value that can be used in this notification. If empty there is no new value
        /// </summary>
        public string NewValue { get; private set; }

        #endregion

        #region Constructors


        /// <summary>
        /// basic constructor
        /// </summary>
        /// <param name="memberId">Id of affected member</param>
        /// <param name="reason">Enumeration about the change of the member </param>
        /// <param name="oldValue">old value</param>
        /// <param name="newValue">new value</param>
        /// <param name="isFromUndo">derived from the information if the event comes from undo notification</param>
        /// <param name="isLastEvent">true if it is the last event in the current notification sequence.</param>
        /// <param name="isFirstEvent">true if it is the first event in the current notification sequence.</param>
        public UnifiedChangedEventArgs(MSDMemberId memberId, ChangeReason reason, string oldValue, string newValue, bool isFromUndo, bool isLastEvent, bool isFirstEvent)
            : base(memberId, isFromUndo, isLastEvent, isFirstEvent)
        {
            // Reason, OldValue and NewValue are fixed after construction; an empty old or new
            // value means none is available.
            Reason = reason;
            OldValue = oldValue;
            NewValue = newValue;
        }

        #endregion Constructors

        #region Overriden .NET methods

        /// <summary>
        /// Returns an debug string representation of this object.
        /// </summary>
        public override string ToString()
        {
            // Null or empty old and new values print as nothing after "old=" and "new=".
            return "Changed (Unified): " + MemberId
                + ", reason=" + Reason
                + ", old=" + OldValue + ", new=" + NewValue;
        }

        #endregion Overriden .NET methods
    }

    /// <summary>
    /// Arguments for member deleted notifications.
    /// </summary>
    public sealed class UnifiedDeletedEventArgs : UnifiedEventArgsBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="memberId">Id of affected member</param>
        /// <param name="isFromUndo">derived from the information if the event comes from undo notification</param>
        /// <param name="isLastEvent">true if it is the last event in the current notification sequence.</param>
        /// <param name="isFirstEvent">true if it is the first event in the current notification sequence.</param>
        public UnifiedDeletedEventArgs(MSDMemberId memberId, bool isFromUndo, bool isLastEvent, bool isFirstEvent)
            : base(memberId, isFromUndo, isLastEvent, isFirstEvent)
        { }

        #endregion

        #region Overriden .NET methods

        /// <summary>
        /// Returns an debug string representation of this object.
        /// </summary>
        public override string ToString()
        {
            // A deleted event carries only the member id and the sequence flags of the base class.
            return "Deleted (Unified): " + MemberId;
        }

        #endregion
    }
}
