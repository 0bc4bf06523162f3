namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A standard (not fail-safe) block: an offline block (its implementer StandardBlock is an OfflineBlockBase), so
    /// it is created by the failsafe object factory and read as a block (BlockType, Language, Name ...).
    /// </summary>
    public interface IStandardBlock : IOfflineBlockBase
    {
    }
}
