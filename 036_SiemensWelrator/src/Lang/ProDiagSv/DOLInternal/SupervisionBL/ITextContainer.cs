namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The texts of a supervision (its alarm texts), filled by the Openness import.
    /// </summary>
    public interface ITextContainer
    {
    }
}
