/*
 * Wraps core objects as software blocks. Offline and online blocks are built the same way, each as
 * a new SoftwareBlock over the given core object and the shared CoreExtensionFacade instance.
 */
#nullable enable
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal class BlockFactory : IBlockFactory
{
    public ISoftwareBlock CreateOfflineBlock(ICoreObject coreObject)
    {
        return new SoftwareBlock(coreObject, CoreExtensionFacade.Instance);
    }

    public ISoftwareBlock CreateOnlineBlock(ICoreObject coreObject)
    {
        return new SoftwareBlock(coreObject, CoreExtensionFacade.Instance);
    }

    public IReadOnlyCollection<ISoftwareBlock> CreateOnlineBlocks(IReadOnlyCollection<ICoreObject> coreObjects)
    {
        // The list is presized to the input count, and the blocks keep the order of the input core
        // objects.
        var blocks = new PEList<ISoftwareBlock>(coreObjects.Count);

        foreach (ICoreObject coreObject in coreObjects)
        {
            ISoftwareBlock block = CreateOnlineBlock(coreObject);
            blocks.Add(block);
        }

        // The result is handed back typed as a read-only collection over the filled list.
        return new PEReadOnlyCollection<ISoftwareBlock>(blocks);
    }
}
