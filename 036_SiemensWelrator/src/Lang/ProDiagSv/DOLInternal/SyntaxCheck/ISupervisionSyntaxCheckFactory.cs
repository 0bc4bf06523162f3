namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// Creates the supervision syntax check.
    /// </summary>
    public interface ISupervisionSyntaxCheckFactory
    {
    }
}
