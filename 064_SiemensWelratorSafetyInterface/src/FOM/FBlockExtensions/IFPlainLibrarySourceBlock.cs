namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    // A plain source block that comes from a library: the callers take it as a block extension (a plain block's,
    // as FBlockExtension and as a coded block's PlainBlock) and read its FBlock.
    public interface IFPlainLibrarySourceBlock : IFPlainSourceBlock
    {
    }
}
