namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A configuration object was deleted (the event data its ObjectDeleted event gives).</summary>
    public class ObjectDeletedEventArgs : ConfigObjectEventArgs
    {
        public ObjectDeletedEventArgs(IConfigObject configObject, bool createdDuringUndo)
            : base(configObject, null, createdDuringUndo)
        {
        }
    }
}
