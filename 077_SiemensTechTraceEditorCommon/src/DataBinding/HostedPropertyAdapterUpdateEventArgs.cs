/*
 * Attaches a property name, and optionally old and new values, to the base update arguments so one
 * host change event can say which property it concerns. Each constructor hands its flags, error
 * info or change reason to the base class and stores the name.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// Event args for the property changed events of IPropertyAdapter implementations.
    /// </summary>
    public class HostedPropertyAdapterUpdateEventArgs : PropertyAdapterUpdateEventArgs
    {
        /// <summary>
        /// Gets the name of the property which has changed.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets old property value
        /// </summary>
        public object OldValue { get; }

        /// <summary>
        /// Set only by the overload that takes old and new values; null in every other case, as is
        /// OldValue.
        /// </summary>
        public object NewValue { get; }

        /// <summary>
        /// Copies error info, change reason and both update flags from an existing args object, so
        /// only the name is added on top of its state.
        /// </summary>
        public HostedPropertyAdapterUpdateEventArgs(string propertyName, PropertyAdapterUpdateEventArgs args)
            : base(Validate(args).ErrorInfo, Validate(args).PropertyChangedReason, Validate(args).UpdateControlState, Validate(args).UpdateControlStateExclusive)
        {
            // A null name becomes empty, and PropertyAdapter treats an empty or whitespace name as
            // matching every property, so such an event reaches all of its listeners.
            PropertyName = propertyName ?? string.Empty;
        }

        /// <summary>
        /// Lets the base-constructor call reject a null args before any member is read; it runs
        /// once for each of the four base arguments.
        /// </summary>
        private static PropertyAdapterUpdateEventArgs Validate(PropertyAdapterUpdateEventArgs args)
        {
            ExceptionHelper.ThrowIfNull(args, "args");
            return args;
        }

        public HostedPropertyAdapterUpdateEventArgs(string propertyName, bool updateControlState, bool updateControlStateExclusive) 
            : base(updateControlState, updateControlStateExclusive)
        {
            PropertyName = propertyName ?? string.Empty;
        }

        /// <summary>
        /// Chains to the flags-only overload so the name handling stays in one place, then records
        /// both values.
        /// </summary>
        public HostedPropertyAdapterUpdateEventArgs(string propertyName, bool updateControlState, bool updateControlStateExclusive, object oldValue, object newValue)
            : this(propertyName, updateControlState, updateControlStateExclusive)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public HostedPropertyAdapterUpdateEventArgs(string propertyName, IErrorInfo errorInfo, bool updateControlStateExclusive) :
            base(errorInfo, updateControlStateExclusive)
        {
            PropertyName = propertyName ?? string.Empty;
        }

        public HostedPropertyAdapterUpdateEventArgs(string propertyName, PropertyChangedReason changedReason, bool updateControlState, bool updateControlStateExclusive) :
            base(changedReason, updateControlState, updateControlStateExclusive)
        {
            PropertyName = propertyName ?? string.Empty;
        }

        public HostedPropertyAdapterUpdateEventArgs(string propertyName, IErrorInfo errorInfo, PropertyChangedReason changedReason, bool updateControlState, bool updateControlStateExclusive) : 
            base(errorInfo, changedReason, updateControlState, updateControlStateExclusive)
        {
            PropertyName = propertyName ?? string.Empty;
        }

    }
}
