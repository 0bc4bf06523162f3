using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A meta subscription object.
    /// </summary>
    [PublicUse]
    public interface IMetaSubscription
    {
        /// <summary>
        ///     Gets the description of the subscription.
        /// </summary>
        IMetaDescription Description { get; }
    }
}
