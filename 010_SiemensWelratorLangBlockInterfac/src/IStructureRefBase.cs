namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// The structure ref base, as its users call it.
    /// </summary>
    public interface IStructureRefBase
    {
        /// <summary>The local id of the member.</summary>
        uint Lid { get; }

        /// <summary>The runtime id of the type info of the nested structure.</summary>
        uint RidOfNestedTypeInfo { get; }
    }
}
