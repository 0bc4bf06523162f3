using System;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Event that is sent when compile error is encountered.
    /// </summary>
    [PublicUse]
    public class ErrorEventArgs : EventArgs
    {

        #region AdditionalMDDProperties

        /// <summary>
        /// Gets the member ID of member that has an error.
        /// </summary>
        public MemberID MemberId
        {
            get;
        }

        /// <summary>
        /// Gets the property that has an error.
        /// </summary>
        public MemberProperty MemberProperty
        {
            get;
        }

        /// <summary>
        /// Gets the compile error encountered.
        /// </summary>
        public ICompileMessage Error
        {
            get;
        }

        /// <summary>
        /// Gets the cause that has an error.
        /// </summary>
        public EventCause EventCause
        {
            get;
        }

        #endregion AdditionalMDDProperties
        /// <summary>
        /// Constructor for ErrorEventArgs
        /// </summary>
        public ErrorEventArgs(MemberID memberID, MemberProperty property, ICompileMessage error, EventCause eventCause)
        {
            // Nothing is checked; null values are stored as passed. The properties are get-only,
            // so the arguments do not change after construction.
            MemberId = memberID;
            Error = error;
            MemberProperty = property;
            EventCause = eventCause;
        }
    }

}
