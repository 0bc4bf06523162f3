namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Event that is sent when user interface member is changed.
    /// </summary>
    [PublicUse]
    public abstract class ChangedEventArgs : SingleEventArgs, IChangedEventArgs
    {
        /// <summary>
        /// Not readonly because MergeChanges ORs further flags into it.
        /// </summary>
        private MemberProperty m_ChangedProperty;

        private readonly object m_NewValue;

        private readonly object m_OldValue;

        #region Properties

        /// <summary>
        /// Gets the member type.
        /// Note that this does not necessarily correspond to the type on which the change
        /// event was fired, still the underlying member was changed.
        /// </summary>
        public abstract IMember Member { get; }

        /// <summary>
        /// Gets the property that was changed.
        /// </summary>
        public MemberProperty ChangedProperty
        {
            get { return m_ChangedProperty; }
        }


        /// <summary>
        /// Gets the changed value.
        /// </summary>
        public string NewValue
        {
            // The values are kept as objects and turned into strings on every read; null stays
            // null.
            get { return m_NewValue == null ? null : m_NewValue.ToString(); }
        }


        /// <summary>
        /// Gets the previous value.
        /// </summary>
        public string OldValue
        {
            get { return m_OldValue == null ? null : m_OldValue.ToString(); }
        }
        #endregion

        /// <summary>
        /// Specifies whether the root was exchanged.
        /// </summary>
        public bool WasRootExchanged { get; set; }

        /// <summary>
        /// Returns true of all properties of the specified ID were changed.
        /// </summary>
        /// <param name="ofMember"></param>
        /// <returns>Returns true of all properties of the specified ID were changed.</returns>
        /// <remarks>
        /// This method was extended for root event notification where Root and all
        /// non-atomic elements should refresh.
        /// </remarks>
        public bool AllPropertiesChanged(MemberID ofMember)
        {
            // True for ofMember's own event when it comes from undo or carries no property flags.
            // Any member counts as fully changed when a Root event carries no flags or has the
            // cause UpdateInterface.
            if (IsFromUndoAction || m_ChangedProperty == 0)
            {
                if (MemberID == ofMember) return true;
            }
            if ((m_ChangedProperty == 0 || EventCause == EventCause.UpdateInterface) && MemberID == MemberID.Root)
                return true;
            return false;
        }

        /// <summary>
        /// Returns true of the parent of the specified ID was changed.
        /// </summary>
        /// <param name="ofMember"></param>
        /// <returns>Returns true of the parent of the specified ID was changed.</returns>
        public bool HasParentChanged(MemberID ofMember)
        {
            // Any flagged change on Root counts as a parent change for every member.
            if (m_ChangedProperty != 0 && MemberID == MemberID.Root)
                return true;
            // Only when ofMember's ID path starts with this event's MemberID, and only for the
            // inheritable properties listed below.
            if (ofMember.StartsWithIdPath(MemberID))
            {
                bool result = HasChanged(MemberProperty.Remanence | MemberProperty.Accessibility |
                    MemberProperty.HmiVisible | MemberProperty.HmiAccessible | MemberProperty.SetPoint | MemberProperty.HmiReadonly);
                return result;
            }

            return false;
        }

        /// <summary>
        /// Returns true if specified property was changed.
        /// </summary>
        /// <param name="properties"></param>
        /// <returns>Returns true if specified property was changed.</returns>
        /// <remarks>
        /// Use flags as argument enable combining properties.
        /// </remarks>
        public bool HasChanged(MemberProperty properties)
        {
            return MemberUtilities.HasAny(m_ChangedProperty, properties);
        }

        /// <summary>
        /// constructor for ChangedEventArgs
        /// </summary>
        /// <param name="changedProperty"></param>
        /// <param name="memberID"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="cause"></param>
        internal ChangedEventArgs(MemberProperty changedProperty, MemberID memberID, object oldValue, object newValue, EventCause cause)
            : base(memberID, cause)
        {
            m_ChangedProperty = changedProperty;
            m_OldValue = oldValue;
            m_NewValue = newValue;
            // This constructor always starts with the root marked as not exchanged.
            WasRootExchanged = false;
        }

        internal ChangedEventArgs(MemberProperty changedProperty, MemberID memberID, object oldValue, object newValue, EventCause cause, bool rootWasExchanged)
            : base(memberID, cause)
        {
            m_ChangedProperty = changedProperty;
            m_OldValue = oldValue;
            m_NewValue = newValue;
            WasRootExchanged = rootWasExchanged;
        }

        /// <summary>
        /// Returns a string representation of the <see cref="ChangedEventArgs"/> object.
        /// </summary>
        /// <returns>The string representation of the <see cref="ChangedEventArgs"/> object.</returns>
        public override string ToString()
        {
            return "ChangedEventArgs: " + base.ToString() + " for " + m_ChangedProperty.ToString();
        }

        /// <summary>
        /// Only the property flags and the root-exchanged mark are merged. The old and new values
        /// of this instance are kept, and those of other are dropped.
        /// </summary>
        internal void MergeChanges(ChangedEventArgs other)
        {
            m_ChangedProperty |= other.ChangedProperty;
            WasRootExchanged |= other.WasRootExchanged;
        }
    }

}
