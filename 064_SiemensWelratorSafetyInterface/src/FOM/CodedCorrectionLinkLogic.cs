/*
 * Reads and edits the links between a coded F code block and its correction data blocks. The links
 * are kept on each block's block-info core object rather than on the block itself. A lookup
 * follows a relation from one block info to the linked block infos and skips entries flagged
 * IsTRef. It then follows a second relation to the general source block and wraps that block
 * through the failsafe object factory. The public methods check their arguments and delegate to
 * the two private resolvers, and apart from the factory no state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  internal class CodedCorrectionLinkLogic : ICodedCorrectionLinkLogic
  {
    /// <summary>
    /// This is the only relation that AddLinkToCorrectionElement and RemoveLinkToCorrectionElement
    /// write, always starting from the coded block's block info.
    /// </summary>
    private static readonly RelationId s_CodedToCorrectionElementsRelation
      = FBlockInfo.FromCodedToCorrectionElementsNeverCopy;

    /// <summary>
    /// The reverse relation is read only when resolving the coded block that owns a correction
    /// element.
    /// </summary>
    private static readonly RelationId s_CorrectionElementToCodedRelation
      = FBlockInfo.FromCorrectionElementToCodedNeverCopy;

    /// <summary>
    /// Second hop, from a linked block info to the source block that the factory wraps.
    /// </summary>
    private static readonly RelationId s_FromBlockInfoToGeneralSourceBlock
      = FBlockInfo.BlockInfoToGeneralBlockSourceData;

    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public CodedCorrectionLinkLogic(IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (failsafeObjectFactory == null)
      {
        throw new System.ArgumentNullException(nameof(failsafeObjectFactory));
      }

      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    public bool HasLinkedCorrectionElements(IFCodeBlock codedBlock)
    {
      if (codedBlock == null)
      {
        throw new System.ArgumentNullException(nameof(codedBlock));
      }

      // Returns true only when at least one correction element resolves. The resolved list is
      // discarded.
      return TryResolveLinkedCorrectionElements(codedBlock, out var _);
    }

    public bool HasLinkedCodedBlock(IFDataBlock correctionElement)
    {
      if (correctionElement == null)
      {
        throw new System.ArgumentNullException(nameof(correctionElement));
      }

      return TryResolveLinkedCodedBlock(correctionElement, out var _);
    }

    public bool TryGetLinkedCorrectionElements(IFCodeBlock codedBlock,
                                               out IReadOnlyList<IFDataBlock> correctionElements)
    {
      if (codedBlock == null)
      {
        throw new System.ArgumentNullException(nameof(codedBlock));
      }

      return TryResolveLinkedCorrectionElements(codedBlock, out correctionElements);
    }

    public void RemoveLinkToCorrectionElement(IFCodeBlock codedBlock, IFDataBlock correctionElement)
    {
      if (codedBlock == null)
      {
        throw new System.ArgumentNullException(nameof(codedBlock));
      }

      if (correctionElement == null)
      {
        throw new System.ArgumentNullException(nameof(correctionElement));
      }

      // Removal happens only for an element found in the currently resolved list. Unlinking an
      // element that is not resolved as linked does nothing.
      if (TryResolveLinkedCorrectionElements(codedBlock, out var linkedCorrectionElements)
          && linkedCorrectionElements.Contains(correctionElement))
      {
        var fBlockInfo = GetFBlockInfoCoreObject(codedBlock);
        fBlockInfo.RemoveLink(s_CodedToCorrectionElementsRelation
                              , GetFBlockInfoCoreObject(correctionElement));
      }
    }

    public void AddLinkToCorrectionElement(IFCodeBlock codedBlock, IFDataBlock correctionElement)
    {
      if (codedBlock == null)
      {
        throw new System.ArgumentNullException(nameof(codedBlock));
      }

      if (correctionElement == null)
      {
        throw new System.ArgumentNullException(nameof(correctionElement));
      }

      // Unlike removal, no check for an existing link is made before AddLink.
      GetFBlockInfoCoreObject(codedBlock).AddLink(s_CodedToCorrectionElementsRelation
                                                  , GetFBlockInfoCoreObject(correctionElement));
    }

    private bool TryResolveLinkedCorrectionElements(IFCodeBlock sourceBlock
                                                    , out IReadOnlyList<IFDataBlock>
                                                      linkedCorrectionElements)
    {
      var correctionList = new List<IFDataBlock>();
      // A block without block info has no links, so the result is an empty list and false.
      if (sourceBlock.HasBlockInfo)
      {
        var allLinkedCorrectionElements =
          GetFBlockInfoCoreObject(sourceBlock).TryGetLinkedObjects(s_CodedToCorrectionElementsRelation
                                                                   , GetLinkedObjectsFlags.NoCreation
                                                                     | GetLinkedObjectsFlags
                                                                       .NoLockRequestDuringGetLink);
        // A null result from TryGetLinkedObjects is treated the same as having no links.
        if (allLinkedCorrectionElements != null)
        {
          // ToArray takes a snapshot of the linked objects before filtering. Entries with IsTRef
          // set are dropped, and each remaining block info is mapped through the source-block
          // relation to an IFDataBlock.
          correctionList =
            allLinkedCorrectionElements.ToArray().Where(linkedBlockInfo => !linkedBlockInfo.IsTRef).Select(
                       linkedBlockInfo => m_FailsafeObjectFactory.Create<IFDataBlock>(linkedBlockInfo.GetLinkedObject(
                                                                                        s_FromBlockInfoToGeneralSourceBlock)))
                     .ToList();
        }
      }

      // The out list is never null, even when the method returns false.
      linkedCorrectionElements = correctionList.AsReadOnly();
      return linkedCorrectionElements.Any();
    }

    private bool TryResolveLinkedCodedBlock(IFDataBlock correctionElement
                                            , out IFCodeBlock codedBlock)
    {
      codedBlock = null;
      if (correctionElement.HasBlockInfo)
      {
        // All four conditions must hold: the reverse link exists, it is not IsTRef, the
        // source-block relation resolves, and that block is not IsTRef. If any one fails,
        // codedBlock stays null and the method returns false.
        if (GetFBlockInfoCoreObject(correctionElement)
              .TryGetLinkedObject(s_CorrectionElementToCodedRelation, out var linkedBlockInfo)
            && !linkedBlockInfo.IsTRef
            && linkedBlockInfo.TryGetLinkedObject(s_FromBlockInfoToGeneralSourceBlock, out var resolvedBlock)
            && !resolvedBlock.IsTRef)
        {
          codedBlock = m_FailsafeObjectFactory.Create<IFCodeBlock>(resolvedBlock);
        }
      }

      return codedBlock != null;
    }

    /// <summary>
    /// The resolvers call this only after HasBlockInfo is true, while AddLinkToCorrectionElement
    /// calls it directly for both blocks.
    /// </summary>
    private ICoreObject GetFBlockInfoCoreObject(IFBlock fBlock)
    {
      return fBlock.BlockInfo.ExtractEncapsulatedCoreObject();
    }
  }
}
