using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Collectors
{
    /// <summary>
    /// The critical jumps collector of the PLC languages (implemented by CriticalJumpsCollector).
    /// </summary>
    internal interface ICriticalJumpsCollector
    {
        void AddJump(UniqueStatementId jumpStatement);

        ICollection<UniqueStatementId> CriticalJumps { get; }

        void ClearCriticalJumps();
    }
}
