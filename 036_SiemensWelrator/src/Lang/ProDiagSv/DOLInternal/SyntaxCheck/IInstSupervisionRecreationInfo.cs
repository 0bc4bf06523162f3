namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// The inst supervision recreation info, as its users call it.
    /// </summary>
    public interface IInstSupervisionRecreationInfo
    {
    }
}
