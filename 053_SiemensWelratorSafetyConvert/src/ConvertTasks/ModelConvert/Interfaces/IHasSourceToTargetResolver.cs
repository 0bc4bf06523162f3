namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Shared by descriptors that carry a resolver from source objects to target objects.
    /// </summary>
    internal interface IHasSourceToTargetResolver
    {
        /// <summary>
        /// Gets the resolver previously specified
        /// </summary>
        ISourceToTargetResolver SourceToTargetResolver { get; }
    }
}
