/*
 * Declared to recreate the data blocks referenced by one code block, returning an int paired with
 * a list of BlockLogicError entries.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    public interface IDbCreationSupport
    {
        (int, List<BlockLogicError>) RecreateReferencedDbs(ICodeBlock iecplObject);
    }
}
