namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// Checks the names and user labels of supervisions against the character rules.
    /// </summary>
    public interface ISupervisionSyntaxCheck
    {
    }
}
