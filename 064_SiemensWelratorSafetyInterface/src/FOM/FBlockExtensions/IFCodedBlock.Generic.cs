namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// This interface is the generic specialization of the companion IFCodedBlock interface.
    /// </summary>
    public interface IFCodedBlock<out T> : IFCodedBlock
        where T : class, IFPlainBlock
    {
        /// <summary>
        /// Provides access to the companion specialized class.
        /// </summary>
        new T PlainBlock { get; }
    }
}
