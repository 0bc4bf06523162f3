// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs.
namespace Siemens.Automation.Basics.DataBinding
{
    public class PropertyAdapterUpdateEventArgs : System.EventArgs
    {
        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason) : this(errorInfo, reason, false, false) { }
        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason, bool updateControlState) : this(errorInfo, reason, updateControlState, false) { }
        public PropertyAdapterUpdateEventArgs(IErrorInfo errorInfo, PropertyChangedReason reason, bool updateControlState, bool updateControlStateExclusive) { ErrorInfo = errorInfo; PropertyChangedReason = reason; UpdateControlState = updateControlState; UpdateControlStateExclusive = updateControlStateExclusive; }
        public IErrorInfo ErrorInfo { get; }
        public PropertyChangedReason PropertyChangedReason { get; }
        public bool UpdateControlState { get; }
        public bool UpdateControlStateExclusive { get; }
    }
}
