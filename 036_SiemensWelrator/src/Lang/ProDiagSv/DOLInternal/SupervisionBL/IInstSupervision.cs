namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// An instance supervision of a data block.
    /// </summary>
    public interface IInstSupervision
    {
    }
}
