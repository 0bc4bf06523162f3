using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid
{
    /// <summary>
    /// Interface for the controller of the system tag grid.
    /// </summary>
    internal interface ISystemTagController : IDisposable
    {
        /// <summary>
        /// Creates or returns the system tag browsable root if the system tag root can be displayed.
        /// </summary>
        IBrowsable SystemTagRootBrowsable { get; }

        /// <summary>
        /// Updates the system tags of the given core object.
        /// </summary>
        /// <param name="coreObject">The core object the system tags should be updated for.</param>
        void UpdateSystemTags(ICoreObject coreObject);

        /// <summary>
        /// Create location navigator to navigate to the given tag.
        /// </summary>
        /// <param name="tag">The tag to be navigated to.</param>
        /// <returns>The location navigator.</returns>
        ILocationNavigator GetLocationNavigator(IBLTag tag);

        /// <summary>
        /// Creates a location navigator to navigate to the owner of a system tag.
        /// The directly selected system tag is <paramref name="owner" />
        /// The TagTable control is determined by <paramref name="owner" />'s child relation that has a name ending with
        /// '_systemtags'.
        /// </summary>
        /// <param name="owner">The owner of a system tag</param>
        ILocationNavigator GetLocationNavigator(ICoreObject owner);
    }
}
