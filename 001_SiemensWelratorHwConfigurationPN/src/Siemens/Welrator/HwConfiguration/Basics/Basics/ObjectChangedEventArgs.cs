using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>An attribute of a configuration object changed; the value it had before comes with it.</summary>
    public class ObjectChangedEventArgs : ConfigObjectEventArgs
    {
        public ObjectChangedEventArgs(IConfigObject configObject, string attribute, object oldValue, bool createdDuringUndo)
            : base(configObject, attribute, createdDuringUndo)
        {
            OldValue = oldValue;
        }

        public object OldValue { get; }
    }
}
