namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The model changes of a configuration object that its functions subscribe to: links made and removed,
    /// an undo ended, and attribute changes by name. <see cref="IConfigObjectEvents"/> adds the object's own
    /// changes and the system events.
    /// </summary>
    public interface IConfigEvents
    {
        event ConfigObjectEventHandler LinkCreated;

        event ConfigObjectEventHandler LinkDeleted;

        /// <summary>Raised when an undo of a change to the object ends.</summary>
        event ConfigObjectEventHandler UndoEnd;

        void RegisterAttributeChanged(string attribute, ConfigObjectEventHandler handler);

        void UnregisterAttributeChanged(string attribute, ConfigObjectEventHandler handler);
    }
}
