using System;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    /// <summary>
    /// Environment Restorer for restoring library elements
    /// from Interface sections.
    /// </summary>
    internal class InterfaceBasedLibraryElementRestorer : IEnvironmentRestorer
    {
        /// <summary>
        /// Restores elements required from the interface.
        /// </summary>
        /// <param name="blockInfo">The block for which the element is to be copied</param>
        /// <param name="compileLogger">The compile logger to be used</param>
        public void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException(nameof(blockInfo));
            }
            if (compileLogger == null)
            {
                throw new ArgumentNullException(nameof(compileLogger));
            }
            // A failed copy of missing library elements lowers the make level to Interface, so the
            // interface is rebuilt rather than the compile stopping.
            bool copied = InterfaceModelHelper.CopyMissingLibElementsToProject(blockInfo.IECPLObject.CoreObject, out _, true);
            if (!copied)
            {
                blockInfo.SetMakeLevel(MakeLevel.Interface);
            }
        }
    }
}
