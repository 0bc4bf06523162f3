// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs:
// what changed on a property adapter (its value, its state or its error) and whether the control shows it anew.
namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterUpdateEventArgs : System.EventArgs
    {
        /// <summary>The value changed; the control's state stays as it is.</summary>
        public PropertyAdapterUpdateEventArgs()
            : this(false, false) { }

        public PropertyAdapterUpdateEventArgs(bool updateControlState, bool updateControlStateExclusive)
            : this(null, PropertyChangedReason.ValueChanged, updateControlState, updateControlStateExclusive) { }

        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, bool updateControlStateExclusive)
            : this(errorInfo, PropertyChangedReason.ErrorChanged, false, updateControlStateExclusive) { }

        public PropertyAdapterUpdateEventArgs(PropertyChangedReason reason, bool updateControlState, bool updateControlStateExclusive)
            : this(null, reason, updateControlState, updateControlStateExclusive) { }

        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason, bool updateControlState, bool updateControlStateExclusive)
        {
            ErrorInfo = errorInfo;
            PropertyChangedReason = reason;
            UpdateControlState = updateControlState;
            UpdateControlStateExclusive = updateControlStateExclusive;
        }

        public IErrorInfo ErrorInfo { get; }
        public PropertyChangedReason PropertyChangedReason { get; }
        public bool UpdateControlState { get; }
        public bool UpdateControlStateExclusive { get; }
    }
}
