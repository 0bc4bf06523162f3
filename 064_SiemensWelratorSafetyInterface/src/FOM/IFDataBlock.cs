namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A failsafe data block.
    /// </summary>
    public interface IFDataBlock : IFBlock
    {
    }
}
