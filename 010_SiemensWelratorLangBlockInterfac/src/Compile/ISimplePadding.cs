namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The simple padding, as its users call it.
    /// </summary>
    public interface ISimplePadding
    {
        /// <summary>Padded byte size in the classic layout.</summary>
        uint SizeClassic { get; }

        /// <summary>Padded byte size in the old ("Nena") layout.</summary>
        uint SizeNena { get; }
    }
}
