using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The changes of a configuration object that others can subscribe to.</summary>
    public interface IConfigObjectEvents : IConfigEvents
    {
        event ConfigObjectEventHandler ObjectChanged;

        event ConfigObjectEventHandler ObjectDeleted;

        /// <summary>Raised when the object's type is exchanged for another (version of the) type.</summary>
        event ConfigObjectEventHandler ConfigObjectTypeChanged;

        /// <summary>Tells the subscribers that the attribute (of the attribute set with the full name) changed to the value.</summary>
        void OnObjectChanged(string attribute, string attributeSet, object newValue);

        void RegisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs;

        void UnregisterForSystemEvent<T>(string systemEvent, EventHandler<T> handler) where T : EventArgs;
    }
}
