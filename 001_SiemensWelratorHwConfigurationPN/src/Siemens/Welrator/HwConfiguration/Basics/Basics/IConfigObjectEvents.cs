namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The changes of a configuration object that others can subscribe to.</summary>
    public interface IConfigObjectEvents
    {
        event ConfigObjectEventHandler LinkCreated;

        event ConfigObjectEventHandler LinkDeleted;

        event ConfigObjectEventHandler ObjectChanged;

        event ConfigObjectEventHandler ObjectDeleted;

        void RegisterAttributeChanged(string attribute, ConfigObjectEventHandler handler);

        void UnregisterAttributeChanged(string attribute, ConfigObjectEventHandler handler);
    }
}
