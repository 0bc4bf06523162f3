using System;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Interface that provides a method for changed in model entities.
    /// </summary>
    internal interface IOfflineTargetTagObserver
    {
        /// <summary>
        /// Raised when tags of the offline target change; it carries no details.
        /// </summary>
        event Action TagsChanged;
    }
}
