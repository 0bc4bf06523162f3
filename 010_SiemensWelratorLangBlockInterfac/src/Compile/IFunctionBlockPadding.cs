namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The function block padding, as its users call it.
    /// </summary>
    public interface IFunctionBlockPadding
    {
        /// <summary>Byte sizes of the classic, retain and volatile areas of one instance.</summary>
        uint SizeClassic { get; }

        uint SizeRetain { get; }

        uint SizeVolatile { get; }
    }
}
