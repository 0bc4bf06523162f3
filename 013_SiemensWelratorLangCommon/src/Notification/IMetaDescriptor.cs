using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A descriptor for a MetaDescription.
    /// </summary>
    [PublicUse]
    public interface IMetaDescriptor
    {
        /// <summary>
        ///     Lets the object inform you about creation actions.
        /// </summary>
        /// <returns>
        ///     Same descriptor.
        /// </returns>
        IMetaDescriptor AddCreated();

        /// <summary>
        ///     Lets the object inform you about deletion actions.
        /// </summary>
        /// <returns>
        ///     Same descriptor.
        /// </returns>
        IMetaDescriptor AddDeleted();

        /// <summary>
        ///     Lets the object inform you about tref creation actions.
        /// </summary>
        /// <returns>
        ///     Same descriptor.
        /// </returns>
        IMetaDescriptor AddTrefCreated();

        /// <summary>
        ///     Lets the object inform you about tref deletion actions.
        /// </summary>
        /// <returns>
        ///     Same descriptor.
        /// </returns>
        IMetaDescriptor AddTrefDeleted();
    }
}
