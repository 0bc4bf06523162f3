namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The instance supervisions of a data block.
    /// </summary>
    public interface IInstSupervisionContainer
    {
    }
}
