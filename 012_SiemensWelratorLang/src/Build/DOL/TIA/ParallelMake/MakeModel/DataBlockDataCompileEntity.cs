/*
 * Represents a data block as a compile entity with entity type "DataBlock", whose generator order
 * is supplied by the caller; the factory copies it from the source object's entity, or uses 0 when
 * there is no source.
 */
using System;

using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    internal class DataBlockDataCompileEntity : IBlockCompileEntity
    {
        public string FullyQualifiedName { get; }

        public string EntityType { get => "DataBlock"; }

        public IIECPLObject IecplObject { get; }

        public int GeneratorOrder { get; }

        public DataBlockDataCompileEntity(string? fqn, IIECPLObject iecplObject, int generatorOrder)
        {
            // The name is stored as given, and only the block object is required.
            FullyQualifiedName = fqn;
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
            GeneratorOrder = generatorOrder;
        }
    }
}
