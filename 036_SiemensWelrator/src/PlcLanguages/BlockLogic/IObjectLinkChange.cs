using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes the change of a single link of an object.
    /// </summary>
    public interface IObjectLinkChange
    {
        /// <summary>
        /// Gets the description of the changed link.
        /// </summary>
        ILinkChangeDescription ChangedLink { get; }

        /// <summary>
        /// Gets the object that was added to the link.
        /// </summary>
        ICoreObject AddedLinkObject { get; }

        /// <summary>
        /// Gets the object that was removed from the link.
        /// </summary>
        ICoreObject RemovedLinkObject { get; }
    }
}
