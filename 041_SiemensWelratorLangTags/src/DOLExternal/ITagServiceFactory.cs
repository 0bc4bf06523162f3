namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Tags.UILExternal;

    /// <summary>
    /// Responsible for creating major interfaces and operational methods under TagSystem.
    /// </summary>
    [DlcServiceIdAttribute("ITagServiceFactory-6A850F56-L47D-M214-AC3F-A936E1BE2BC2")]
    public interface ITagServiceFactory
    {
        /// <summary>
        /// Gets the repository for unique access to TagService instances.
        /// </summary>
        /// <remarks>
        /// <see cref="ITagService"/> instances are created using 
        /// <see cref="CreateTagService(ITagServiceScope)"/>, if you require a unique instance of the 
        /// service. However, if your use case requires access to an already existing instance (e.g. when working
        /// with multiple projects), you may access the repository of TagService instances via this property.
        /// </remarks>
        ITagServiceRepository TagServiceRepository { get; }

        /// <summary>
        /// Creates a new instance on every call. Use TagServiceRepository to share an existing
        /// instance for a scope.
        /// </summary>
        ITagService CreateTagService(ITagServiceScope scope);

        /// <summary>
        /// Creates the UI-side service for icons and mark-state adapters.
        /// </summary>
        ITagViewService CreateTagViewService();
    }
}
