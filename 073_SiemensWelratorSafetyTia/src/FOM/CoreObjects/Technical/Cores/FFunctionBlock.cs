/*
 * Represents a failsafe function block and lists the instance data blocks that belong to it. Both
 * public properties go through one generic helper. The helper checks validity, takes the core
 * objects of the block's instance DBs, has the failsafe object factory turn them into offline
 * block objects, and keeps only those of the requested interface type.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.HwHandling.DOLWarehouse;
using Siemens.Welrator.Lang.ToolBox.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Lang.Types;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SourceExtractor;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using GetSourceCode = Siemens.Welrator.Safety.Interface.SourceExtractor.IBlockSourceFileWriter;
using Siemens.Welrator.Safety.Interface.FOM.Exceptions;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FFunctionBlock : FCodeBlock, IFFunctionBlock
    {
        public FFunctionBlock(ICoreObject iecplBlock, BlockData blockData, IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage): base(iecplBlock, blockData, converter, commonFactory, blocknameLookupStorage)
        {
        }

        /// <summary>
        /// Holds only those instance DBs that the factory produced as failsafe instance data
        /// blocks.
        /// </summary>
        public IEnumerable<IFInstanceDataBlock> InstanceDataBlocks => GetInstanceDataBlocks<IFInstanceDataBlock>();

        /// <summary>
        /// Holds only those instance DBs that come out as standard blocks, using the same source
        /// list as InstanceDataBlocks.
        /// </summary>
        public IEnumerable<IStandardBlock> StandardInstanceDataBlocks => GetInstanceDataBlocks<IStandardBlock>();

        private IEnumerable<T> GetInstanceDataBlocks<T>()
        {
            // Runs when the property is read, not when the result is enumerated, because this
            // method is not an iterator.
            CheckForIsValid();
            // OfType is deferred, so the filtering by type happens only when the caller enumerates
            // the result.
            return BlockData.FailsafeObjectFactory.TryCreateList<IOfflineBlockBase>(GetAllBlocksGeneratedByThis()).OfType<T>();
        }

        private IEnumerable<ICoreObject> GetAllBlocksGeneratedByThis()
        {
            // Takes each instance DB of the underlying block and unwraps it to its core object,
            // which is the input the factory expects.
            return Block.InstanceDBs.Select(idb => idb.CoreObject);
        }
    }
}
