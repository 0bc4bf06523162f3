using System;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    /// <summary>
    /// Dummy representation of a compile entity for a block which should not be compiled, e.g. global data blocks, device blocks (LADDR).
    /// </summary>
    internal class DummyCompileEntity : IBlockCompileEntity
    {
        /// <summary>
        /// Stands in for blocks that are not compiled so they still flow through the compile
        /// pipeline.
        /// </summary>
        public string FullyQualifiedName { get; }
        public string EntityType => "DummyEntity";
        public IIECPLObject IecplObject { get; }
        public int GeneratorOrder => 0;

        public DummyCompileEntity(string fqn, IIECPLObject iecplObject)
        {
            // Both arguments are required; null throws at construction rather than later.
            FullyQualifiedName = fqn ?? throw new ArgumentNullException(nameof(fqn));
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
        }
    }
}
