using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.SyntaxCheck
{
    /// <summary>Outputs check results.</summary>
    public interface ICheckResultLogger
    {
        /// <summary>Logs the given <paramref name="checkResults"/>.</summary>
        void Log(IReadOnlyList<CheckResult> checkResults);
    }
}
