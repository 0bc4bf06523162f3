using System.Collections.Generic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// Runs the syntax check of a type supervision, as its users call it from the supervision.
    /// </summary>
    public interface ISupervisionSyntaxCheckMediator
    {
        /// <summary>The findings of the check of the supervision (empty where it is fine).</summary>
        IEnumerable<ISupervisionErrorInfo> CheckSupervision(ITypeSupervision supervision);
    }
}
