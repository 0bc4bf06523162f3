using Siemens.Automation.ObjectFrame;

namespace  Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Object and link changed at once.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ILinkDestinationChange<out T>
    {
        /// <summary>
        /// Gets the changed object.
        /// </summary>
        /// <value>The changed object.</value>
        T ChangedObject { get; }
        /// <summary>
        /// Gets the changed link.
        /// </summary>
        /// <value>The changed link.</value>
        ILinkChangeDescription ChangedLink { get; }
        /// <summary>
        /// Gets the added link object.
        /// </summary>
        /// <value>The added link object.</value>
        ICoreObject AddedLinkObject { get; }
        /// <summary>
        /// Gets the removed link object.
        /// </summary>
        /// <value>The removed link object.</value>
        ICoreObject RemovedLinkObject { get; }

    }
}
