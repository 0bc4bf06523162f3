// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs:
// what changed on a property adapter (its value, its state or its error) and whether the control shows it anew.
namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterUpdateEventArgs : System.EventArgs
    {
        /// <summary>A change of the value; the sender sets what else changed.</summary>
        public PropertyAdapterUpdateEventArgs()
            : this(null, PropertyChangedReason.ValueChanged, false, false) { }

        /// <summary>A change of the value; whether the control's state is shown anew (not exclusively).</summary>
        public PropertyAdapterUpdateEventArgs(bool updateControlState)
            : this(null, PropertyChangedReason.ValueChanged, updateControlState, false) { }

        public PropertyAdapterUpdateEventArgs(bool updateControlState, bool updateControlStateExclusive)
            : this(null, PropertyChangedReason.ValueChanged, updateControlState, updateControlStateExclusive) { }

        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, bool updateControlStateExclusive)
            : this(errorInfo, PropertyChangedReason.ErrorChanged, false, updateControlStateExclusive) { }

        /// <summary>A change for the reason, without an error; the sender sets what else changed.</summary>
        public PropertyAdapterUpdateEventArgs(PropertyChangedReason reason)
            : this(null, reason, false, false) { }

        /// <summary>A change for the reason, with the error to show (none: null); the sender sets what else changed.</summary>
        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason)
            : this(errorInfo, reason, false, false) { }

        public PropertyAdapterUpdateEventArgs(PropertyChangedReason reason, bool updateControlState, bool updateControlStateExclusive)
            : this(null, reason, updateControlState, updateControlStateExclusive) { }

        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason, bool updateControlState, bool updateControlStateExclusive)
        {
            ErrorInfo = errorInfo;
            PropertyChangedReason = reason;
            UpdateControlState = updateControlState;
            UpdateControlStateExclusive = updateControlStateExclusive;
        }

        /// <summary>A change for the reason, with the error to show (none: null), not exclusive.</summary>
        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason, bool updateControlState)
            : this(errorInfo, reason, updateControlState, false) { }

        public IErrorInfo ErrorInfo { get; set; }
        public PropertyChangedReason PropertyChangedReason { get; set; }
        public bool UpdateControlState { get; set; }
        public bool UpdateControlStateExclusive { get; }

        /// <summary>Whether the control only validates the value it shows anew (the value itself is unchanged).</summary>
        public bool RevalidateOnly { get; set; }
    }
}
