namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Represents a reference to a standard block.
    /// </summary>
    public interface IStandardBlockReference : IFBlockReference
    {
        /// <summary>
        /// Check this before reading StandardBlock.
        /// </summary>
        bool HasStandardBlock { get; }

        IStandardBlock StandardBlock { get; }
    }
}
