using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The changes of a configuration object that others can subscribe to.</summary>
    public interface IConfigObjectEvents
    {
        event ConfigObjectEventHandler LinkCreated;

        event ConfigObjectEventHandler LinkDeleted;

        event ConfigObjectEventHandler ObjectChanged;

        event ConfigObjectEventHandler ObjectDeleted;

        /// <summary>Raised when an undo of a change to the object ends.</summary>
        event ConfigObjectEventHandler UndoEnd;

        void RegisterAttributeChanged(string attribute, ConfigObjectEventHandler handler);

        void UnregisterAttributeChanged(string attribute, ConfigObjectEventHandler handler);

        /// <summary>Tells the subscribers that the attribute (of the attribute set with the full name) changed to the value.</summary>
        void OnObjectChanged(string attribute, string attributeSet, object newValue);

        void RegisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs;

        void UnregisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs;
    }
}
