namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// Creates the supervision syntax check.
    /// </summary>
    public interface ISupervisionSyntaxCheckFactory
    {
        /// <summary>The supervision syntax check of the working context.</summary>
        ISupervisionSyntaxCheck GetSuperVisionSyntaxCheck(Siemens.Automation.Basics.IWorkingContext workingContext);
    }
}
