namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// This interface starts the definition of the coded companion concept.
    /// </summary>
    public interface IFCodedBlock : IFBlockExtension
    {
        /// <summary>
        /// Answers informations about the existence of linked plain block.
        /// </summary>
        bool HasPlainBlock { get; }

        /// <summary>
        /// Provides access to the companion root class.
        /// </summary>
        IFPlainBlock PlainBlock { get; }
    }
}
