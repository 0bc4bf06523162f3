/*
 * Finds blocks for the context object given at construction, by fully qualified name, by the first
 * element of a structure path, or by block number, with an optional fallback to the PLC library.
 * Every name lookup goes through FindBlockByName, which uses library-generation support when it
 * exists for the context's locator and otherwise asks the block service. FindBlock drops blocks
 * that cannot be opened and data blocks whose subtype is "DB.CPU", and the by-number FindBlock
 * also reports ambiguity or absence through its identState output. BlockLookupResult carries the
 * found block and the rest of the path, and Success only means a block was found.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
  internal class BlockLookup : IBlockLookup
  {
    private ICoreObject ContextObject { get; }

    internal BlockLookup(ICoreObject contextObject)
    {
      // Every lookup resolves its services and target from this object, so a null one is rejected
      // at once.
      this.ContextObject = contextObject ?? throw new ArgumentNullException("contextObject");
    }

    public IBlockLookupResult FindBlockByFullyQualifiedName(string fullyQualifiedName, BlockClass blockClass)
    {
      // An empty or null name gives an unsuccessful result instead of an exception.
      if (string.IsNullOrEmpty((fullyQualifiedName)))
      {
        return new BlockLookupResult(null, null);
      }

      var block = this.FindBlockByName(fullyQualifiedName, blockClass);
      if (block != null)
      {
        // A match counts only when its business-logic block is an IIECPLObject; any other object
        // gives an unsuccessful result.
        var iecplBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IIECPLObject;
        if (iecplBlock != null)
        {
          return new BlockLookupResult(iecplBlock, null);
        }
      }

      return new BlockLookupResult(null, null);
    }

    public IBlockLookupResult FindBlockByFirstPathElement(PathElement[] structurePath)
    {
      // The path must have at least one element, because the first element is always read as a
      // block name.
      var firstPathElementAsBlockName = structurePath[0].Element;
      var block = this.FindBlockByName(firstPathElementAsBlockName, BlockClass.Undef);
      var iecplBlock = block != null ? IecplUtilities.GetIECPLObject(block) : null;

      // The first element is consumed only when it names a block: [DB1, a, b] becomes [a, b], and
      // [DB1] becomes null, so IsStructured is false. If no block is found, the path comes back
      // unchanged with a null block.
      if (iecplBlock != null)
      {
        structurePath = structurePath.Skip(1).ToArray();
        if (structurePath.Length == 0)
        {
          structurePath = null;
        }
      }

      return new BlockLookupResult(iecplBlock, structurePath);
    }

    public ICoreObject FindBlock(string blockName, BlockClass blockType, bool searchLib, bool withinTransaction, bool online)
    {
      // The project is searched first, and the library only when searchLib is set and the project
      // has no match.
      var block = FindBlockByName(blockName, blockType);

      if (block == null && searchLib)
      {
        block = FindLibraryBlockByName(blockName, withinTransaction, online);
      }

      if (block == null)
        return null;

      var blockBl = block != null ? IecplUtilities.GetIECPLObject(block) : null;

      if (blockBl is IBlockInternal blockBlInternal)
      {
        if (!blockBlInternal.CanOpen())
          return null;
      }

      // A block found in the project or in the library is still rejected when it cannot be opened
      // or when it is a "DB.CPU" data block.
      if (this.IsCpuGeneratedDataBlock(blockBl))
        return null;

      return block;
    }

    public System.Collections.Generic.IList<ICoreObject> FindBlock(bool online, BlockClass blockType, int number, bool searchLib, bool withinTransaction, out IdentStates identState)
    {
      var blockService = this.ContextObject.GetCommonService<IBlockService>();
      var blocks = blockService.FindBlockByAddress(this.ContextObject, blockType, number);

      var filteredBlocks = new System.Collections.Generic.List<ICoreObject>();
      if (blocks != null && blocks.Length > 0)
      {
        foreach (var block in blocks)
        {
          // CPU-generated data blocks are removed before the count is taken, so they never make a
          // result ambiguous.
          if (!this.IsCpuGeneratedDataBlock(IecplUtilities.GetIECPLObject(block)))
          {
            filteredBlocks.Add(block);
          }
        }
      }

      identState = IdentStates.Default;
      // With exactly one match, a block that cannot be opened is removed, and the list then falls
      // through to the BlockNotAvailable handling below.
      if (filteredBlocks.Count == 1)
      {
        var blockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(filteredBlocks[0]) as IBlockInternal;
        if (blockBl != null && !blockBl.CanOpen())
        {
          filteredBlocks.Clear();
        }
      }
      else if (filteredBlocks.Count > 1)
      {
        // All matches are returned along with the ambiguity flag, and the caller chooses what to
        // do with them.
        identState = IdentStates.BlockAmbigous;
      }
      else if (filteredBlocks.Count == 0 && !online && searchLib)
      {
        // The library fallback runs only offline, only when the project has no match, and only for
        // function blocks, functions, data blocks and data types.
        if (blockType == BlockClass.FunctionBlock ||
            blockType == BlockClass.Function ||
            blockType == BlockClass.DataBlock ||
            blockType == BlockClass.DataType)
        {
          var plcLibService = ContextObject.GetCommonService<VELVOTROLibraryService>();
          var plcLibElement = plcLibService.FindPlcLibraryElement(blockType, number, ContextObject.GetTarget());
          if (plcLibElement != null)
          {
            // Inside a transaction, the library object is copied into the project. Outside one,
            // the library element's own core object is returned without a copy.
            if (withinTransaction)
            {
              var blockFromLibrary = plcLibService.CopyPlcLibraryObjectToProject(plcLibElement, ContextObject.GetTarget(), false);
              if (blockFromLibrary != null)
              {
                filteredBlocks.Add(blockFromLibrary);
              }
            }
            else
            {
              filteredBlocks.Add(plcLibElement.CoreObject);
            }
          }
        }
      }

      if (filteredBlocks.Count == 0)
      {
        // An empty result clears AddressExists and sets BlockNotAvailable. A single block that
        // cannot be opened also ends here.
        identState &= ~IdentStates.AddressExists;
        identState |= IdentStates.BlockNotAvailable;
      }

      return filteredBlocks;
    }

    public ICoreObject FindLibraryBlockByName(string blockName, bool withinTransaction, bool online)
    {
      // Library lookups are never made online.
      if (online)
      {
        return null;
      }

      var codeBlockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(ContextObject) as ICodeBlockInternal;
      // The controller target and the library namespace come from the context's code block, so a
      // context that is not a code block gives null.
      if (null == codeBlockBl)
      {
        return null;
      }

      var plcLibService = ContextObject.GetCommonService<VELVOTROLibraryService>();
      if (withinTransaction)
      {
        return plcLibService.FindAndCopyLibraryType(blockName, codeBlockBl.ControllerTarget, codeBlockBl.LibraryElementNamespace, false);
      }

      var libElement = plcLibService.FindPlcLibraryElement(blockName, codeBlockBl.ControllerTarget, codeBlockBl.LibraryElementNamespace);
      // The element's Datatype is preferred over its CoreObject, and the result is null when no
      // element is found.
      return libElement?.Datatype ?? libElement?.CoreObject;
    }

    private bool IsCpuGeneratedDataBlock(IIECPLObject blockBl)
    {
      if (blockBl == null)
      {
        return false;
      }

      return blockBl.Subtype == "DB.CPU";
    }

    private ICoreObject FindBlockByName(string name, BlockClass blockType)
    {
      // When library-generation support exists, it answers alone and ignores blockType. Only
      // otherwise does the block service filter by class.
      var locator = ContextObject.DlcLocater();
      var libGenerator = PlcLibGenerationSupport.GetLibCreationSupport(locator);
      if (libGenerator != null)
      {
        var blBlock = libGenerator.LookupByName(name);
        return blBlock?.CoreObject;
      }

      var blockService = locator.GetCommonService<IBlockService>();
      return blockService.FindBlockByName(ContextObject, blockType, name);
    }
  }


  internal class BlockLookupResult : IBlockLookupResult
  {
    internal BlockLookupResult(IIECPLObject block, PathElement[] structurePath)
    {
      this.Block = block;
      this.StructurePath = structurePath;
    }

    public bool Success => this.Block != null;

    /// <summary>
    /// An empty path array counts as unstructured, the same as null.
    /// </summary>
    public bool IsStructured => this.StructurePath != null && this.StructurePath.Length != 0;

    public IIECPLObject Block { get; }

    public PathElement[] StructurePath { get; }
  }
}
