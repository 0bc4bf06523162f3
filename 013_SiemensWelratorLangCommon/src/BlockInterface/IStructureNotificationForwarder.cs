using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Automation.Basics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Common.BlockInterface
{
    /// <summary>
    /// Interface for structure notification forwarders
    /// </summary>
    [PublicUse]
    public interface IStructureNotificationForwarder
    {
        /// <summary>
        /// Method to subscribe with a given handler.
        /// </summary>
        /// <param name="context">The working context.</param>
        /// <param name="handler">Handler for the notification.</param>
        void SubscribeInternal(
            IWorkingContext context,
            IStructureNotificationHandler handler);
        /// <summary>
        /// Unsubscribe called.
        /// </summary>
        void Unsubscribe();
    }
}
