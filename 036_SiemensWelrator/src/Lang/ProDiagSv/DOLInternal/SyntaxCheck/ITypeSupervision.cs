namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// The type supervision, as its users call it.
    /// </summary>
    public interface ITypeSupervision
    {
    }
}
