namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    /// <summary>
    /// Provides unique access to TagService instances.
    /// </summary>
    /// <remarks>
    /// Thread-safety
    /// Always safe.
    /// </remarks>
    public interface ITagServiceRepository
    {
        /// <summary>
        /// Gets an existing instance of the <see cref="ITagService"/> for the given scope.
        /// </summary>
        /// <param name="scope">The <see cref="ITagServiceScope"/> of the service instance 
        /// for which the instance is retrieved.
        /// </param>
        /// <remarks>
        /// Create new instances of the TagService using <see cref="ITagServiceFactory.CreateTagService"/>
        /// if no existing instance should get reused (e.g. for loading a project).
        /// Create a new instance of <see cref="ITagServiceScope"/> using the 
        /// <see cref="Scopes.ITagServiceScopeRepository"/> and <see cref="Scopes.ITagServiceScopeFactory"/>.
        /// </remarks>
        /// <returns>
        /// The instance of <see cref="ITagService"/> with the given scope. 
        /// null, if no such instance exists.
        /// </returns>
        ITagService GetSharedTagService(ITagServiceScope scope);
    }
}
