namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>
    /// One finding of the syntax check of a supervision: how bad it is.
    /// </summary>
    public interface ISupervisionErrorInfo
    {
        ErrorState ErrorState { get; }
    }
}
