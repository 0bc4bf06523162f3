namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Defines the interface for the data exchange check.
    /// </summary>
    public interface IOpnsDataExchangeCheck
    {
        /// <summary>
        /// Gets a value indicating whether this check is allowed.
        /// </summary>
        bool IsAllowed { get; }
    }
}
