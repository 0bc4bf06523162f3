/*
 * Lists every block of an offline controller target as software blocks. It queries the underlying
 * block service twice on the target's core object: once for data or code blocks and once for UDTs,
 * both times with ProgrammingLanguage.None. It then wraps each returned core object as an offline
 * block through the block factory.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal class BlockService : IBlockService
{
    private readonly IBlockFactory m_blockFactory;
    private readonly Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService m_realBlockService;

    public BlockService(Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService realBlockService, IBlockFactory blockFactory)
    {
        if (realBlockService == null)
        {
            throw new ArgumentNullException(nameof(realBlockService));
        }

        if (blockFactory == null)
        {
            throw new ArgumentNullException(nameof(blockFactory));
        }

        m_realBlockService = realBlockService;
        m_blockFactory = blockFactory;
    }

    public IReadOnlyCollection<ISoftwareBlock> GetAllBlocks(ISwControllerTarget offlineTarget)
    {
        ICoreObject coreObject = offlineTarget.ToCoreObject();

        IList codeAndDataBlocks = GetCodeAndDataBlocks(coreObject);
        IList uDTs = GetUDTs(coreObject);

        // The capacity is the sum of both counts. Data and code blocks come first, then UDTs. For
        // example, 3 code or data blocks and 2 UDTs give a list of 5 with the UDTs at positions 3
        // and 4.
        var offlineBlocks = new PEList<ISoftwareBlock>(codeAndDataBlocks.Count + uDTs.Count);
        AddToOfflineBlocks(offlineBlocks, codeAndDataBlocks);
        AddToOfflineBlocks(offlineBlocks, uDTs);

        return new PEReadOnlyCollection<ISoftwareBlock>(offlineBlocks);
    }

    private IList GetUDTs(ICoreObject targetCoreObject)
    {
        return m_realBlockService.GetBlocksByTypeAndLanguage(targetCoreObject, BlockClass.UDT, ProgrammingLanguage.None);
    }

    private IList GetCodeAndDataBlocks(ICoreObject targetCoreObject)
    {
        return m_realBlockService.GetBlocksByTypeAndLanguage(targetCoreObject, BlockClass.DataOrCodeBlocks, ProgrammingLanguage.None);
    }

    private void AddToOfflineBlocks(PEList<ISoftwareBlock> offlineBlocks, IList blockCoreObjects)
    {
        if (blockCoreObjects.Count == 0)
        {
            return;
        }

        // The foreach casts each entry to ICoreObject, so the lists from the underlying service
        // must hold only core objects; any other item throws InvalidCastException.
        foreach (ICoreObject codeBlockCoreObject in blockCoreObjects)
        {
            ISoftwareBlock offlineBlock = m_blockFactory.CreateOfflineBlock(codeBlockCoreObject);
            offlineBlocks.Add(offlineBlock);
        }
    }
}
