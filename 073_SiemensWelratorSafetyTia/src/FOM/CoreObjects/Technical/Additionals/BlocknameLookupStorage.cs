/*
 * Turns an F-block's references into a block map, serializes it as XML text and later reads such
 * XML back into block-name-to-block pairs; it can also renumber the reference idents stored in
 * that XML. The writers build the mappings from the current references, pass them to the data
 * contract factory and serialize the result. The readers deserialize the XML, then run
 * BlocknameLookupStorageResolver over it, which looks each stored RefId up in the live references.
 * ChangeIdents runs BlocknameLookupStorageChanger over the deserialized map instead and writes it
 * back out. Every public read and write first checks the reference collection's type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.DataContracts;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class BlocknameLookupStorage : IBlocknameLookupStorage
  {
    /// <summary>
    /// Builds the map and mapping objects that get serialized; every write path goes through it.
    /// </summary>
    private readonly IDataContractFactory m_DataContractFactory;

    /// <summary>
    /// Only these two reference collection types pass CheckBlockReferences; any other makes every
    /// public method except ChangeIdents throw.
    /// </summary>
    private static readonly HashSet<BlockReferenceType> s_AllowedBlockReferenceTypes = new HashSet<BlockReferenceType>
                                                                                 {
                                                                                   BlockReferenceType.ReferencingSetting,
                                                                                   BlockReferenceType.ReferencingSettingsAndRuntime
                                                                                 };
    

    public BlocknameLookupStorage(IDataContractFactory dataContractFactory)
    {
      m_DataContractFactory = dataContractFactory;
    }

    public string CreateOldBlockNameLookupTable(IFBlock fBlock, IFBlockReferences blockReferences)
    {
      // The names written here are the blocks' current names, and the set below makes a repeated
      // name throw.
      CheckBlockReferences(blockReferences);

      var nameLookupTable = new HashSet<string>();
      var result = GetMappings(fBlock, nameLookupTable, (b) => b.BlockName, EnumerateBlockReferences(blockReferences, fBlock));

      var storage = m_DataContractFactory.CreateBlockMap(result);

      return Serialize(storage);

    }

    /// <summary>
    /// Lazily yields the self-reference entry first, then one entry per enumerated reference, so
    /// the duplicate check only runs as the sequence is consumed. The self-reference name is not
    /// added to knownKeys, so it is only compared against nothing. A null knownKeys turns the check
    /// off. For example, two references whose blocks are both named FB10 throw when the second one
    /// is reached.
    /// </summary>
    private IEnumerable<BlockMappingStorageBase> GetMappings(IFBlock selfReference, HashSet<string> knownKeys, Func<IOfflineBlockBase, string> nameSelector, IEnumerable<KeyValuePair<IOfflineBlockBase, Tuple<int, string>>> enumerateBlockReferences)
    {
      yield return m_DataContractFactory.CreateBlockSelfReferenceMapping(nameSelector(selfReference));

      foreach (var blockReference in enumerateBlockReferences)
      {
        if (knownKeys != null && !knownKeys.Add(nameSelector(blockReference.Key)))
        {
          throw new InvalidOperationException("The table is not going to be a dictionary, when key " +  nameSelector(blockReference.Key) + " is inserted more than once");
        }
        
        // Item1 is the reference's RefId and Item2 its part name, which is empty for anything but
        // instruction references.
        yield return m_DataContractFactory.CreateBlockMapping(nameSelector(blockReference.Key), blockReference.Value.Item1, blockReference.Value.Item2);
      }
    }

    public IDictionary<string, IOfflineBlockBase> ReadOldLookupTable(IFBlock fBlock, IFBlockReferences blockReferences, bool withInvalidReferencesAsNull, XmlReader lookuptableXmlReader)
    {
      CheckBlockReferences(blockReferences);

      if (lookuptableXmlReader == null)
      {
        throw new PersistenceException("No look up table stored for block " + fBlock.Name + ".");
      }

      // ToDictionary throws if two pairs share a name, so a stored list with repeated keys can't
      // be read this way.
      return DeserializeList(fBlock, blockReferences, withInvalidReferencesAsNull, lookuptableXmlReader).ToDictionary(t => t.Key, t => t.Value);
    }

    public string CreateOriginalBlocknameList(IFBlock fBlock, IFBlockReferences blockReferences)
    {
      CheckBlockReferences(blockReferences);

      // Passing null for knownKeys allows repeated original names, which is why the matching
      // reader returns a collection of pairs and not a dictionary.
      var result = GetMappings(fBlock, null, (b) => b.OriginalBlockName, EnumerateBlockReferences(blockReferences, fBlock));
      var storage = m_DataContractFactory.CreateBlockMap(result);

      return Serialize(storage);
    }

    public ICollection<KeyValuePair<string, IOfflineBlockBase>> ReadOldOriginalBlocknameList(IFBlock fBlock, IFBlockReferences blockReferences, bool withInvalidReferencesAsNull, XmlReader listXmlReader)
    {
      CheckBlockReferences(blockReferences);

      if (listXmlReader == null)
      {
        throw new PersistenceException("No look up table stored for block " + fBlock.Name + ".");
      }

      // Keeps duplicates and the stored order, unlike ReadOldLookupTable.
      return DeserializeList(fBlock, blockReferences, withInvalidReferencesAsNull, listXmlReader);
    }

    /// <summary>
    /// Skips CheckBlockReferences because no references are involved; only the stored RefIds are
    /// rewritten.
    /// </summary>
    public string ChangeIdents(XmlReader lookuptableXmlReader, IDictionary<uint, uint> identMergeInfos)
    {
      var deserializedTable = ReadFrom(lookuptableXmlReader);
      // The changer mutates the deserialized objects in place; its bool result is not used.
      deserializedTable.Accept(new BlocknameLookupStorageChanger(), identMergeInfos);
      return Serialize(deserializedTable);
    }

    private List<KeyValuePair<string, IOfflineBlockBase>> DeserializeList(IFBlock fBlock, IFBlockReferences blockReferences, bool withInvalidReferencesAsNull, XmlReader lookuptableXmlReader)
    {
      var deserializedTable = ReadFrom(lookuptableXmlReader);
      var info = new BlocknameLookupDeserialisationInfo { RootBlock = fBlock, BlockReferences = blockReferences, WithInvalidReferencesAsNull = withInvalidReferencesAsNull };

      // ToList forces the lazy resolver, so reference lookups happen here and not later when the
      // caller reads the result.
      return deserializedTable.Accept(new BlocknameLookupStorageResolver(), info).ToList();
    }

    private string Serialize(BlockMapStorageBase lookupTable)
    {
      var stringBuilder = new StringBuilder();
      // The nested usings dispose the XML writer before the builder is read, which flushes any
      // buffered output into it.
      using (var stringWriter = new StringWriter(stringBuilder))
      {
        using (var xmlWriter = new XmlTextWriter(stringWriter))
        {
          BlockMapStorageBase.Serialize(xmlWriter, lookupTable);
        }
      }

      return stringBuilder.ToString();
    }

    private BlockMapStorageBase ReadFrom(XmlReader reader)
    {
      try
      {
        // Only SerializationException is turned into PersistenceException; other exceptions from
        // the reader pass through.
        return BlockMapStorageBase.Deserialize(reader);
      }
      catch (SerializationException e)
      {
        throw new PersistenceException("Source could not be deserialized", e);
      }
    }

    /// <summary>
    /// Tries each reference as code block, data block, standard block and finally instruction,
    /// taking the first kind whose block exists and is valid. References matching none of these, or
    /// with a missing or invalid block, produce nothing, so the stored list can be shorter than the
    /// reference collection.
    /// </summary>
    private IEnumerable<KeyValuePair<IOfflineBlockBase, Tuple<int, string>>> EnumerateBlockReferences(IFBlockReferences blockReferences, IFBlock block)
    {
      foreach (var blockReference in blockReferences)
      {
        var codeBlockReference = blockReference as IFCodeBlockReference;
       
        if (codeBlockReference != null && codeBlockReference.HasCodeBlock && codeBlockReference.CodeBlock.IsValid)
        {
          yield return new KeyValuePair<IOfflineBlockBase, Tuple<int, string>> (codeBlockReference.CodeBlock, new Tuple<int, string>(codeBlockReference.Ident.RefId, string.Empty));
        }
        else
        {
          var dataBlockReference = blockReference as IFDataBlockReference;

          if (dataBlockReference != null && dataBlockReference.HasDataBlock && dataBlockReference.DataBlock.IsValid)
          {
              yield return new KeyValuePair<IOfflineBlockBase, Tuple<int, string>> (dataBlockReference.DataBlock, new Tuple<int, string>(dataBlockReference.Ident.RefId, string.Empty));
          }
          else
          {
            var standardBlockReference = blockReference as IStandardBlockReference;
            
            if (standardBlockReference != null && standardBlockReference.HasStandardBlock && standardBlockReference.StandardBlock.IsValid)
            {
                yield return new KeyValuePair<IOfflineBlockBase, Tuple<int, string>>(standardBlockReference.StandardBlock, new Tuple<int, string>(standardBlockReference.Ident.RefId, string.Empty));
            }
            else
            {
              var instructionReference = blockReference as IFInstructionReference;

              if (instructionReference != null)
              {
                // A plain F-block takes its derived plain block, any other takes its derived coded
                // block; SingleOrDefault gives null when there is none, and throws if there are
                // several.
                IFLibraryBlock libraryBlock = block.FBlockExtension is IFPlainBlock
                                                ? (IFLibraryBlock)instructionReference.DerivedFPlainBlocks.SingleOrDefault()
                                                : (IFLibraryBlock)instructionReference.DerivedCodedBlocks.SingleOrDefault();
                
                if (libraryBlock != null && libraryBlock.IsValid)
                {
                  // Instruction entries are the only ones that store a part name, which the
                  // resolver later needs to pick among derived blocks.
                  yield return
                    new KeyValuePair<IOfflineBlockBase, Tuple<int, string>>(libraryBlock.FBlock, new Tuple<int, string>(instructionReference.Ident.RefId, libraryBlock.OriginalPartName));
                }
              }
            }
          }
        }
      }
    }

    private void CheckBlockReferences(IFBlockReferences blockReferences)
    {
      // Throws on a disallowed type before any XML is read or written.
      if (!s_AllowedBlockReferenceTypes.Contains(blockReferences.BlockReferenceType))
      {
        throw new ArgumentOutOfRangeException("blockReferences");
      }
    }
  }

  /// <summary>
  /// Visitor that rewrites RefIds from an old-to-new ident table; each visit returns true, so All
  /// in the list visit never stops early and every mapping is processed.
  /// </summary>
  internal class BlocknameLookupStorageChanger : IBlockMapDispatcher<IDictionary<uint, uint>, bool>, IBlockMappingDispatcher<IDictionary<uint, uint>, bool>
  {
    bool IBlockMapDispatcher<IDictionary<uint, uint>, bool>.Visit(BlockMapListStorage blockmapliststorage, IDictionary<uint, uint> data)
    {
      return blockmapliststorage.Mapping.All(mapping => mapping.Accept(this, data));
    }
    
    /// <summary>
    /// Loopback mappings hold no RefId, so there is nothing to renumber.
    /// </summary>
    bool IBlockMappingDispatcher<IDictionary<uint, uint>, bool>.Visit(BlockLoopbackMappingStorage blockloopbackmappingstorage, IDictionary<uint, uint> data)
    {
      return true;
    }

    bool IBlockMappingDispatcher<IDictionary<uint, uint>, bool>.Visit(BlockToRefIdMappingStorage blocktorefidmappingstorage, IDictionary<uint, uint> data)
    {
      return MergeIdents(blocktorefidmappingstorage, data);
    }

    bool IBlockMappingDispatcher<IDictionary<uint, uint>, bool>.Visit(BlockToRefIdMappingWithPartNameStorage blocktorefidmappingwithpartnamestorage, IDictionary<uint, uint> data)
    {
      return  MergeIdents(blocktorefidmappingwithpartnamestorage, data);
    }

    /// <summary>
    /// RefId is stored as int but keys are uint, so it is cast both ways. For example, RefId 5 with
    /// the table {5→9} becomes 9; a RefId missing from the table stays as it was.
    /// </summary>
    private bool MergeIdents(BlockToRefIdMappingStorage blocktorefidmappingstorage, IDictionary<uint, uint> data)
    {
      uint newIdent;

      if (data.TryGetValue((uint)blocktorefidmappingstorage.RefId, out newIdent))
      {
        blocktorefidmappingstorage.RefId = (int)newIdent;
      }

      return true;
    }
  }

  /// <summary>
  /// Visitor that turns each stored mapping into a name and block pair by finding the block through
  /// its RefId in the current references.
  /// </summary>
  internal class BlocknameLookupStorageResolver : IBlockMapDispatcher<BlocknameLookupDeserialisationInfo, IEnumerable<KeyValuePair<string, IOfflineBlockBase>>>, IBlockMappingDispatcher<BlocknameLookupDeserialisationInfo, KeyValuePair<string, IOfflineBlockBase>>
  {
    IEnumerable<KeyValuePair<string, IOfflineBlockBase>> IBlockMapDispatcher<BlocknameLookupDeserialisationInfo, IEnumerable<KeyValuePair<string, IOfflineBlockBase>>>.Visit([ValidatedNotNull] BlockMapListStorage blockmapliststorage, BlocknameLookupDeserialisationInfo data)
    {
      // Pairs whose block could not be resolved carry a null value; they are dropped unless the
      // caller asked to keep them as null.
      return blockmapliststorage.Mapping.Select(mapping => mapping.Accept(this, data))
                                        .Where(x => data.WithInvalidReferencesAsNull || x.Value != null);
    }

    KeyValuePair<string, IOfflineBlockBase> IBlockMappingDispatcher<BlocknameLookupDeserialisationInfo, KeyValuePair<string, IOfflineBlockBase>>.Visit([ValidatedNotNull] BlockToRefIdMappingStorage blocktorefidmappingstorage, BlocknameLookupDeserialisationInfo data)
    {
      return ResolveOrNullRefIdPartnameStorage(blocktorefidmappingstorage.RefId, null, blocktorefidmappingstorage.BlockName, data);
    }

    KeyValuePair<string, IOfflineBlockBase> IBlockMappingDispatcher<BlocknameLookupDeserialisationInfo, KeyValuePair<string, IOfflineBlockBase>>.Visit([ValidatedNotNull] BlockToRefIdMappingWithPartNameStorage blocktorefidmappingwithpartnamestorage, BlocknameLookupDeserialisationInfo data)
    {
      return ResolveOrNullRefIdPartnameStorage(blocktorefidmappingwithpartnamestorage.RefId, blocktorefidmappingwithpartnamestorage.PartName, blocktorefidmappingwithpartnamestorage.BlockName, data);
    } 

    KeyValuePair<string, IOfflineBlockBase> IBlockMappingDispatcher<BlocknameLookupDeserialisationInfo, KeyValuePair<string, IOfflineBlockBase>>.Visit(BlockLoopbackMappingStorage blockloopbackmappingstorage, BlocknameLookupDeserialisationInfo data)
    {
      // The self-reference entry always resolves to the block being read, with no lookup.
      return new KeyValuePair<string, IOfflineBlockBase>(blockloopbackmappingstorage.BlockName, data.RootBlock);
    }

    /// <summary>
    /// An invalid or unfound block becomes null, so the stored name is kept and the caller can see
    /// which entry failed.
    /// </summary>
    private KeyValuePair<string, IOfflineBlockBase> ResolveOrNullRefIdPartnameStorage(int refid, string partname, string key, BlocknameLookupDeserialisationInfo data)
    {
      IOfflineBlockBase block;
      if (!TryGetValidBlockFor(data.BlockReferences, refid, partname, out block))
      {
        block = null;
      }

      return new KeyValuePair<string, IOfflineBlockBase>(key, block);
    }


    /// <summary>
    /// The checks do not stop at the first match: a later reference kind overwrites block set by an
    /// earlier one. The instruction branch only runs with a non-empty part name, so an instruction
    /// entry stored without one resolves to nothing and returns false.
    /// </summary>
    private bool TryGetValidBlockFor(IFBlockReferences blockReferences, int refId, string partname, out IOfflineBlockBase block)
    {
      block = null;

      IFBlockReference reference;

      if (!blockReferences.TryFindReferenceBy(refId, out reference))
      {
        return false;
      }

      var codeBlockReference = reference as IFCodeBlockReference;

      if (codeBlockReference != null && codeBlockReference.HasCodeBlock)
      {
        block = codeBlockReference.CodeBlock;
      }

      var dataBlockReference = reference as IFDataBlockReference;

      if (dataBlockReference != null && dataBlockReference.HasDataBlock)
      {
        block = dataBlockReference.DataBlock;
      }

      var standardBlockReference = reference as IStandardBlockReference;

      if (standardBlockReference != null && standardBlockReference.HasStandardBlock)
      {
        block = standardBlockReference.StandardBlock;
      }

      var instructionReference = reference as IFInstructionReference;

      if (instructionReference != null && !string.IsNullOrEmpty(partname))
      {
        block = ResolveLibraryBlock(partname, instructionReference);
      }

      // A block that was found but is no longer valid still counts as a failure.
      return block != null && block.IsValid;
    }

    /// <summary>
    /// Picks the derived F-block whose library extension has the given original part name. With
    /// exactly one match it is used directly; with several, the one whose VersionGuid equals the
    /// generic interface's VersionId wins, giving null if none does and throwing if several do.
    /// With no match at all the result is null.
    /// </summary>
    private IOfflineBlockBase ResolveLibraryBlock(string partname, IFInstructionReference instructionReference)
    {
      var resolvedBlocks = instructionReference.DerivedFBlocks.Where(t => t.GetFBlockExtension<IFLibraryBlock>().OriginalPartName == partname).ToList();
      
      return resolvedBlocks.Count == 1 ? resolvedBlocks.Single() : resolvedBlocks.SingleOrDefault(t => t.GetFBlockExtension<IFLibraryBlock>().VersionGuid == instructionReference.GenericInterface.VersionId);
    }
  }
}
