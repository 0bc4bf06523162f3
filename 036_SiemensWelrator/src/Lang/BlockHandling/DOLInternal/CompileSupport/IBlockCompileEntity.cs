namespace Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport
{
    /// <summary>
    /// The block compile entity, as its users call it.
    /// </summary>
    public interface IBlockCompileEntity
    {
    }
}
