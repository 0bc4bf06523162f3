/*
 * Writes the global accesses and call nodes of a plain block into a new plain tree storage and
 * saves it on the block, so they can be restored later without source. Blocks whose extension is
 * not plain are skipped without notice, and the storage is filled through its loader interface
 * before it is stored.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class GlobalDataStorer : IGlobalDataStorer
    {
        public void Store(IPlainGlobalAccesses plainGlobalAccesses, IEnumerable<IFNode> callNodes)
        {
            var fBlock = plainGlobalAccesses.FBlock;

            if (IsPlainBlock(fBlock))
            {
                var storedTree = fBlock.KnowHowProtectionStorage.PlainTreeStorage.CreateNew();
                // The as cast gives null when the new storage lacks the loader interface, and that
                // null throws before anything is stored.
                TransferGlobalAccessesToStorage(plainGlobalAccesses, callNodes, storedTree as IPlainTreeStorageLoader);

                fBlock.KnowHowProtectionStorage.PlainTreeStorage.Store(storedTree);
            }
        }

        private void TransferGlobalAccessesToStorage(IPlainGlobalAccesses plainGlobalAccesses, IEnumerable<IFNode> callNodes, IPlainTreeStorageLoader plainTreeStorageLoader)
        {
            if (plainTreeStorageLoader == null)
                throw new ArgumentNullException(nameof(plainTreeStorageLoader));

            plainTreeStorageLoader.LoadFrom(plainGlobalAccesses, callNodes);
        }

        private bool IsPlainBlock(IFBlock fBlock)
        {
            return fBlock.FBlockExtension is IFPlainBlock;
        }
    }
}
