namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// A type supervision of a block, as the supervision manager gives it.
    /// </summary>
    public interface IBlockTypeSupervision
    {
    }
}
