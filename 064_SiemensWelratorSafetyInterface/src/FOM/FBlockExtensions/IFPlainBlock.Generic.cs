namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// This interface is the generic specialization of the companion IFPlainBlock interface.
    /// </summary>
    public interface IFPlainBlock<out T> : IFPlainBlock where T : class, IFCodedBlock
    {
        /// <summary>
        /// Provides access to the companion specialized class.
        /// </summary>
        new T CodedBlock { get; }
    }
}
