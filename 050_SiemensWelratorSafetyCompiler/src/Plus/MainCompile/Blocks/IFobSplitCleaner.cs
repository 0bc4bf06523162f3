/*
 * Declares one cleanup step that removes splits not associated with the given runtime groups of an
 * F CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    internal interface IFobSplitCleaner
    {
        void CleanNotAssociatedSplits(IFCpu fCpu, IEnumerable<IFRuntimegroup> fRuntimegroups);
    }
}
