/*
 * Every import context registers itself under the shared IImportContext interface. The non-generic
 * ImportContext can therefore report whether any import is active and return it, while each
 * ImportContext<T> subclass is found by its own type through that interface.
 */
using Siemens.Welrator.Lang.Infrastructure.Internal;

namespace Siemens.Welrator.Lang.Toolbox
{
    public sealed class ImportContext : ActionContext
    {
        /// <summary>
        /// Returns whether any import context is active
        /// </summary>
        public static bool IsAnyImportActive => IsInterfaceActive<IImportContext>();

        /// <summary>
        /// Return the currently active import context; null if no such context is active.
        /// </summary>
        public static IImportContext TryGetImportContext() => TryGetActiveContextViaInterface<IImportContext>();

        /// <summary>
        /// Private, so the class is only reachable through its static queries.
        /// </summary>
        private ImportContext() : base(null, null)
        {
        }
    }

    public abstract class ImportContext<T> : ActionContextOfInterface<T, IImportContext>, IImportContext where T : ActionContext
    {
        /// <summary>
        /// Fixed at construction; subclasses choose it through the base constructor and it never
        /// changes.
        /// </summary>
        private readonly bool m_AutomaticSelectImportedLibElementVersion;

        protected ImportContext(bool automaticSelectImportedLibElementVersion = false, string description = null) : base(description)
        {
            m_AutomaticSelectImportedLibElementVersion = automaticSelectImportedLibElementVersion;
        }

        public bool AutomaticSelectImportedLibElementVersion => m_AutomaticSelectImportedLibElementVersion;
    }

    public sealed class AwlImportContext : ImportContext<AwlImportContext>
    { }
}
