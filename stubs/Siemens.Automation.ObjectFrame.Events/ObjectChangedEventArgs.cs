// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events event data ObjectChangedEventArgs, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public class ObjectChangedEventArgs : CoreObjectEventArgs
    {
        public ObjectChangedEventArgs()
        {
        }

        public ObjectChangedEventArgs(ICoreObject coreObject, object oldValue, string attribute, object newValue)
            : base(coreObject)
        {
            OldValue = oldValue;
            Attribute = attribute;
            NewValue = newValue;
        }

        /// <summary>The name of the attribute that changed.</summary>
        public string Attribute { get; }

        public object OldValue { get; }

        public object NewValue { get; }

        /// <summary>Whether the change comes from an undo.</summary>
        public bool CreatedDuringUndo { get; set; }
    }
}
