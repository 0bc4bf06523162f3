using System.Collections.Generic;

using Siemens.Automation.ObjectFrame.Events;

namespace Siemens.Welrator.Safety.Interface
{ 
    /// <summary>
    /// Lets callers subscribe to attribute changes of failsafe objects.
    /// </summary>
    public interface IFailsafeAttributeChangedProvider
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Provides a mechanism to register a callback function that gets called when an attribute has changed. If
        ///     you register only a single attribute name the check is faster (NrUsedNodes attribute).
        /// </summary>
        /// <param name="cb">The callback which should be called when a specified attribute was changed.</param>
        /// <param name="attributeName">The attribute to monitor. e.g. NrUsedNodes</param>
        /// <param name="callDuringUndo">The callback will be called even for undo/redo changes.</param>
        void RegisterAttributeChangedCallback(
            AttributeChangedCallback cb, 
            string attributeName, 
            bool callDuringUndo);

        /// <summary>
        ///     Provides a mechanism to register callback function which gets called when an attribute has changed.
        ///     Warning: Every attribute change will be checked with set contains
        /// </summary>
        /// <param name="cb">The callback which should be called when one of the specified attributes was changed.</param>
        /// <param name="attributeNames">A list of attribute names which should be monitored.</param>
        /// <param name="callDuringUndo">The callback will be called even for undo/redo changes.</param>
        void RegisterAttributeChangedCallback(
            AttributeChangedCallback cb, 
            IEnumerable<string> attributeNames,
            bool callDuringUndo);

        /// <summary>
        ///     Provides a mechanism to unregister the attribute changed callback
        /// </summary>
        /// <param name="cb">The callback function which should no longer receive attribute changed events.</param>
        /// <param name="attributeName">The attribute which the cb was registered for.</param>
        void UnRegisterAttributeChangedCallback(AttributeChangedCallback cb, string attributeName);

        /// <summary>
        ///     Provides a mechanism to unregister the attribute changed callback
        /// </summary>
        /// <param name="cb">The callback function which should no longer receive attribute changed events.</param>
        void UnRegisterAttributeChangedCallback(AttributeChangedCallback cb);

        #endregion

        /// <summary>
        /// Raised when a module changes, separate from the attribute callbacks above.
        /// </summary>
        event ModuleChangedEventHandler ModuleChangedEvent;
    }
}
