// The members of an OMS+ type info are read as block interface members, as part 010 reads them.
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download {
  /// <summary>
  /// Runs a consistency check of the controller's user program after a download and reports every
  /// inconsistency found as download feedback. Init registers a context for a download id only when
  /// the feature flag is on, the IECPL check does not disable it, and the online target is not a
  /// NonProgrammableOnlineTargetData. Check then adds a headline category, and DoAction builds an
  /// OmsOnlineTarget from the connection's client session and logs its errors. OmsOnlineTarget
  /// reads type infos, blocks, events and program units from the session's proxy objects into a
  /// UserProgram graph of entities and relations, and records mismatches in that graph's
  /// ConsistencyReport.
  /// </summary>
  internal sealed class PlusConsistencyCheckProvider : DlcBase, IPostDownload, IDisposable {
    /// <summary>
    /// Keyed by the download id passed to Init. Check and DoAction treat an id with no entry as
    /// "not enabled" and do nothing for it. Dictionary.Add throws if Init is called twice with the
    /// same id before the contexts are cleared.
    /// </summary>
    private readonly Dictionary<int, ContextData> m_PostDownloadContexts
      = new Dictionary<int, ContextData>();

    #region Nested Types

    /// <summary>
    /// Keeps the only three Init arguments that Check and DoAction need later; Init drops the other
    /// arguments.
    /// </summary>
    private class ContextData {
      public IMessagePathFactory MessagePathFactory { get; set; }

      public ILoadMessageHeadline LoadMessageHeadline { get; set; }

      public ILoadConnection LoadConnection { get; set; }
    }

    #endregion

    /// <summary>
    /// Each early return leaves the id unregistered, so Check and DoAction later return true for
    /// that id without doing anything.
    /// </summary>
    void IPostDownload.Init(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData) {
      var isEnabled = FeatureSet.Current.IsEnabled("Welrator-Lang-Download-PlcConsistencyCheck");
      if (!isEnabled) {
        return;
      }
      var swResolver = ((IDlc)this).WorkingContext.DlcResolver.Get<ISWTargetResolver>();
      // The decorator adds the software target resolver only for the IECPL query; the stored
      // context keeps the undecorated connection.
      var wrappedLoadConnection = new LoadConnectionDecorator(loadConnection, swResolver);

      if (PlusLoadContextData.IECPLIsDisabled(wrappedLoadConnection)) {
        return;
      }

      // With a null connection or a null OnlineTarget this test is skipped and the context is
      // still registered.
      if (loadConnection?.OnlineTarget != null) {
        if (loadConnection.OnlineTarget.IsTypeOf(typeof(NonProgrammableOnlineTargetData))) {
          return;
        }
      }

      m_PostDownloadContexts.Add(id, new ContextData {
        MessagePathFactory = messagePathFactory,
        LoadMessageHeadline = loadMessageHeadline,
        LoadConnection = loadConnection
      });
    }

    /// <summary>
    /// The result is true whether or not the id is registered; the only effect is the extra
    /// headline category line.
    /// </summary>
    bool IPostDownload.Check(int id) {
      if (!m_PostDownloadContexts.TryGetValue(id, out ContextData contextData)) {
        return true;  // Return don't care.
      }

      contextData.LoadMessageHeadline.AddCategoryLine("CheckPlcConsistencyAfterDownload", "FeedbackBlocklogic", "CheckPlcConsistencyAfterDownload");
      return true;
    }

    /// <summary>
    /// Always returns true, so a failed check never stops the download flow; the failure is visible
    /// only in the logged feedback.
    /// </summary>
    bool IPostDownload.DoAction(int id) {
      if (!m_PostDownloadContexts.TryGetValue(id, out ContextData contextData)) {
        return true;  // Return don't care.
      }

      // The second argument asks for a fresh explore from the target only when no card reader slot
      // is set. Otherwise the check reads the objects already present in the session's proxy tree.
      var plcConsistency = new OmsOnlineTarget(contextData.LoadConnection.ClientSession,
                                               contextData.LoadConnection.CardReaderSlot == null);
      var consistencyErrors = plcConsistency.GetErrors();
      // One Long-display message is logged per error, with the error text in the second message
      // cell.
      foreach (var consistencyError in consistencyErrors) {
        contextData.MessagePathFactory.FeedbackContext.Log("FeedbackBlocklogic", "FoundPlcConsistencyError",
          Automation.CommonServices.DisplayStrategy.Long, new Automation.CommonServices.MessageCellParameters(null, consistencyError));
      }
      // A single Error-level summary follows the list, and only when at least one error was found.
      if (consistencyErrors.Count > 0) {
        contextData.MessagePathFactory.FeedbackContext.Log("FeedbackBlocklogic", "PlcConsistencyCheckFailed",
          Automation.CommonServices.DisplayStrategy.Error, null);
      }
      return true;
    }

    /// <summary>
    /// Clears the contexts of every id, not just one, so no later DoAction for an earlier id finds
    /// its data.
    /// </summary>
    void IPostDownload.Dispose() {
      m_PostDownloadContexts.Clear();
    }

    /// <summary>
    /// Only suppresses finalization; the registered contexts are released by IPostDownload.Dispose,
    /// not here.
    /// </summary>
    void IDisposable.Dispose() {
      GC.SuppressFinalize(this);
    }

    #region Nested Classes

    /// <summary>
    /// All reading happens in the constructor, so GetErrors can be called right after construction.
    /// </summary>
    internal class OmsOnlineTarget {
      #region Fields

      /// <summary>
      /// Shared by every extract step. Later steps look up entities registered by earlier ones,
      /// which is why the constructor's call order matters.
      /// </summary>
      readonly UserProgram _UserProgram = new UserProgram();

      #endregion

      #region Constructors

      /// <summary>
      /// Type infos are extracted before blocks because ExtractTypeDefinition looks up TypeInfo
      /// entities by RID. Blocks come before events because GetLinkedOBs looks up CodeBlock
      /// entities. An InvalidOperationException from any step skips the remaining steps and becomes
      /// one consistency message; entities already gathered remain. Other exception types pass up
      /// to DoAction.
      /// </summary>
      public OmsOnlineTarget(ClientSession session, bool executeExplore) {
        try {
          if (executeExplore) {
            ReadConfiguredTypes(session);
            ReadSWContent(session);
          }

          ExtractConfiguredTypes(session);
          ExtractBlocks(session);
          ExtractEvents(session);
        } catch (InvalidOperationException ex) {
          _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(ex.Message));
        }
      }

      /// <summary>
      /// Deletes the data in the TypeInfo folder and reads its structure again from the target
      /// </summary>
      void ReadConfiguredTypes(ClientSession session) {
        // The same cookie variable is passed by reference into Explore; it starts at -1.
        var cookie = -1;
        Object typeInfoFolder = null;
        // The cached folder under the proxy root is removed first, so that the explore below
        // rebuilds it instead of keeping stale children.
        ErrorHelper.Check(session.ProxyObjectRoot.GetObjectFromID(537, ref typeInfoFolder));
        ErrorHelper.Check(session.ProxyObjectRoot.DeleteChildObject(typeInfoFolder));
        typeInfoFolder.Dispose();

        using (var plcObject = new Automation.OMSPlus.Managed.Object()) {
          // The explored object is disposed at once. Only the rebuilt proxy tree is used
          // afterwards, through GetObjectFromID in ExtractConfiguredTypes.
          ErrorHelper.Check(session.Explore(new Rid(537), true, plcObject, ref cookie));
        }
      }

      /// <summary>
      /// Reads the structure of the SW folders again from the target
      /// </summary>
      void ReadSWContent(ClientSession session) {
        var cookie = -1;
        Object blocks = null;
        // Both explores share one cookie. Each returned object is disposed right away because
        // later steps fetch the folders again through ProxyObjectRoot.
        ErrorHelper.Check(session.Explore(new Rid(3), true, true, ref blocks, ref cookie));
        blocks.Dispose();
        Object symbols = null;
        ErrorHelper.Check(session.Explore(new Rid(10), true, true, ref symbols, ref cookie));
        symbols.Dispose();
      }

      #endregion

      #region Methods

      /// <summary>
      /// Builds a new list on each call from the report's messages in insertion order; the report
      /// itself is not cleared.
      /// </summary>
      public List<string> GetErrors() {
        return _UserProgram.ConsistencyReport.ExtractMessages();
      }

      /// <summary>
      /// Makes two passes over the type info folder. The first pass registers every type info with
      /// its sizes. The second pass scans the members, so a nested type info already found in the
      /// folder is returned by AddSwEntity instead of being added again.
      /// </summary>
      void ExtractConfiguredTypes(ClientSession session) {
        Object typeInfoFolder = null;
        ErrorHelper.Check(session.ProxyObjectRoot.GetObjectFromID(537, ref typeInfoFolder));
        using (typeInfoFolder) {
          using (var iterator = new Iterator()) {
            ErrorHelper.Check(iterator.InitForEachChildIterator(typeInfoFolder));
            while (iterator.CurrentObject != null) {
              using (var typeInfo = new Automation.OMSPlus.Managed.TypeInfo()) {
                ErrorHelper.Check(typeInfo.SetObject(iterator.CurrentObject));
                uint sizeClassic = 0;
                uint sizeRetain = 0;
                uint sizeVolatile = 0;
                typeInfo.GetTypeInfoLength(ref sizeClassic, ref sizeRetain, ref sizeVolatile);
                // The entry is first added with the real sizes. Because AddSwEntity keeps the
                // first entity stored for an id, the second add returns that stored entry.
                _UserProgram.AddSwEntity(new TypeInfo(typeInfo.RID.RID, typeInfo.Name, typeInfo.ModificationTime, typeInfo.ReserveDataModified, sizeClassic, sizeRetain, sizeVolatile));
                ErrorHelper.Check(typeInfo.SetObject(iterator.CurrentObject));
                _UserProgram.AddSwEntity(new TypeInfo(typeInfo.RID.RID, typeInfo.Name, typeInfo.ModificationTime, typeInfo.ReserveDataModified, sizeClassic, sizeRetain, sizeVolatile));
              }
              iterator.Next();
            }
          }
          // Second pass: runs only after all folder entries are registered, so ScanTypeInfoMembers
          // finds the calling type info by RID.
          using (var iterator = new Iterator()) {
            ErrorHelper.Check(iterator.InitForEachChildIterator(typeInfoFolder));
            while (iterator.CurrentObject != null) {
              using (var typeInfo = new Automation.OMSPlus.Managed.TypeInfo()) {
                ErrorHelper.Check(typeInfo.SetObject(iterator.CurrentObject));
                ScanTypeInfoMembers(session, typeInfo);
              }
              iterator.Next();
            }
          }
        }
      }

      /// <summary>
      /// Makes two passes over the blocks folder. The first registers UDT, DataBlock and CodeBlock
      /// entities and the data block type links. The second reads callee lists, which needs every
      /// possible callee already registered. The ES info reads run last because they look up blocks
      /// and type infos by RID.
      /// </summary>
      void ExtractBlocks(ClientSession session) {
        Object blocksFolder = null;
        ErrorHelper.Check(session.ProxyObjectRoot.GetObjectFromID(3, ref blocksFolder));
        using (blocksFolder) {
          using (var iterator = new Iterator()) {
            ErrorHelper.Check(iterator.InitForEachChildIterator(blocksFolder));
            while (iterator.CurrentObject != null) {
              using (var block = new Automation.OMSPlus.Managed.Object()) {
                ErrorHelper.Check(block.SetObject(iterator.CurrentObject));
                Block blockAsomEntity = null;
                // The class checks run in this order. An object that matches none of them is
                // skipped and gets no entity or type definition.
                if (block.ClassObject.IsClass(3932)) {
                  blockAsomEntity = new UDT(block.RID.RID, block.Name);
                }
                else if (block.ClassObject.IsClass(2574)) {
                  blockAsomEntity = new DataBlock(block.RID.RID, block.Name);
                }
                else if (block.ClassObject.IsClass(2592)) {
                  blockAsomEntity = new CodeBlock(block.RID.RID, block.Name);
                }

                if (blockAsomEntity != null) {
                  _UserProgram.AddSwEntity(blockAsomEntity);
                  // Acts only on DataBlock entities; it returns without effect for UDTs and code
                  // blocks.
                  ExtractTypeDefinition(block);
                }
              }
              iterator.Next();
            }
            // The same iterator is re-initialized, which restarts iteration at the folder's first
            // child.
            ErrorHelper.Check(iterator.InitForEachChildIterator(blocksFolder));
            while (iterator.CurrentObject != null) {
              using (var block = new Automation.OMSPlus.Managed.Object()) {
                ErrorHelper.Check(block.SetObject(iterator.CurrentObject));
                if (block.ClassObject.IsClass(2592)) {
                  ExtractCalleeList(block);
                }
              }
              iterator.Next();
            }
          }
          ExtractEsInfo_E000(session);
          ExtractEsInfo_FFFF(session);
        }
      }

      /// <summary>
      /// The first four bytes form a header, and 12-byte entries follow. In each entry, byte 0 is
      /// the block type, byte 1 is skipped, bytes 2–3 hold the block number and bytes 4–11 the
      /// modification time. Both values are big-endian and are reversed before BitConverter reads
      /// them.
      /// </summary>
      void ExtractCalleeList(Automation.OMSPlus.Managed.Object entity) {
        var caller = _UserProgram.GetSwEntity(entity.RID.RID) as Block;
        // A missing caller is reported, but the method goes on reading the list. Entries are
        // neither resolved nor related while caller is null.
        if (caller == null) {
          _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
            $@"ASOM object '{entity.Name}' with RID {entity.RID.RID:X} wasn't found in the user program."));
        }
        byte[] calleeList = null;
        using (var calleeListValue = new Value()) {
          ErrorHelper.Check(entity.GetVariable(new Aid(2586), calleeListValue));
          calleeListValue.GetValue(ref calleeList);
        }
        // The reversed header is read as a UInt16, which on a little-endian host yields the value
        // of header bytes 2–3. It is used as the end offset, so it includes the header. Example:
        // header 00 00 00 1C gives 28, so entries are read at offsets 4 and 16, and the loop stops
        // at 28.
        var listSize = BitConverter.ToUInt16(calleeList.Take(4).Reverse().ToArray(), 0);
        for (int iData = 4; iData < listSize; iData += 12) {
          if (caller != null) {
            var blockType = calleeList[iData];
            var blockNumber = BitConverter.ToUInt16(calleeList.Skip(iData + 1 + 1).Take(2).Reverse().ToArray(), 0);
            var modTime = BitConverter.ToUInt64(calleeList.Skip(iData + 1 + 1 + 2).Take(8).Reverse().ToArray(), 0);
            // An unresolved callee is reported with its type name, number and modification time
            // instead of being related.
            var callee = GetCalleeFromCalleeList(blockType, blockNumber);
            if (callee == null) {
              _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                $@"ASOM object '{entity.Name}' with RID {entity.RID.RID:X} calls a block {GetBlockTypeName(blockType)} {blockNumber} ({modTime}) that does not exist."));
            }
            else {
              _UserProgram.AddSwRelation(new BlockCall(caller, callee));
            }
          }
        }
      }

      /// <summary>
      /// Paired type codes (1/17, 2/18, 3/19) map to the same RID prefix, and the block number is
      /// ORed into the low 16 bits. FC, FB and UDT try two prefixes and take the first one
      /// registered. Example: type 2, number 5 looks up 0x8A130005, then 0x8A210005. Unknown codes
      /// return null, which the caller reports as a missing block.
      /// </summary>
      Block GetCalleeFromCalleeList(byte blockType, ushort blockNumber) {
        switch (blockType) {
          case 1:
          case 17:
            return _UserProgram.GetSwEntity(0x8A320000u | blockNumber) as Block;
          case 2:
          case 18:
            return (_UserProgram.GetSwEntity(0x8A130000u | blockNumber)
              ?? _UserProgram.GetSwEntity(0x8A210000u | blockNumber)) as Block;
          case 3:
          case 19:
            return (_UserProgram.GetSwEntity(0x8A120000u | blockNumber)
              ?? _UserProgram.GetSwEntity(0x8A200000u | blockNumber)) as Block;
          case 4: {
            // Types 4 and 5 always resolve, because a CodeBlock entity is created on demand
            // instead of being looked up.
            var sfc = new CodeBlock(0x09FE0000u | blockNumber, $@"SFC {blockNumber}");
            _UserProgram.AddSwEntity(sfc);
            return sfc;
          }
          case 5: {
            var sfb = new CodeBlock(0x09FF0000u | blockNumber, $@"SFB {blockNumber}");
            _UserProgram.AddSwEntity(sfb);
            return sfb;
          }
          case 6: // DB
            return _UserProgram.GetSwEntity(0x8A0E0000u | blockNumber) as Block;
          case 10: // UDT
            return (_UserProgram.GetSwEntity(0x89FD0000u | blockNumber)
              ?? _UserProgram.GetSwEntity(0x8A240000u | blockNumber)) as Block;
          default:
            return null;
        }
      }

      /// <summary>
      /// Uses the same codes as GetCalleeFromCalleeList. It returns null for other codes, which the
      /// interpolated message then shows as empty text.
      /// </summary>
      string GetBlockTypeName(byte blockType) {
        switch (blockType) {
          case 1:
          case 17:
            return "OB";
          case 2:
          case 18:
            return "FC";
          case 3:
          case 19:
            return "FB";
          case 4: // SFC
            return "SFC";
          case 5: // SFB
            return "SFB";
          case 6: // DB
            return "DB";
          case 10: // UDT
            return "UDT";
          default:
            return null;
        }
      }

      /// <summary>
      /// Reads five values from subranges of variable 2548 on the data block. Subrange 1 holds the
      /// type info RID, subrange 6 the value stored in blockLength, and subranges 3, 4 and 5 the
      /// blob lengths. It then compares them with the TypeInfo registered by
      /// ExtractConfiguredTypes.
      /// </summary>
      void ExtractTypeDefinition(Automation.OMSPlus.Managed.Object entity) {
        var block = _UserProgram.GetSwEntity(entity.RID.RID) as Block;
        if (block is DataBlock) {
          using (var blockTypeInfoValue = new Value())
          using (var blockLengthValue = new Value())
          using (var blobLengthValue = new Value())
          using (var retainLengthValue = new Value())
          using (var volatileLengthValue = new Value()) {
            ErrorHelper.Check(entity.GetVariableSubrange(new uint[] {
              2548,
              1
            }, blockTypeInfoValue));
            Rid blockTypeInfo = default(Rid);
            ErrorHelper.Check(blockTypeInfoValue.GetValue(ref blockTypeInfo));

            ErrorHelper.Check(entity.GetVariableSubrange(new uint[] {
              2548,
              6
            }, blockLengthValue));
            ulong blockLength = 0;
            ErrorHelper.Check(blockLengthValue.GetValue(ref blockLength));

            // The blob length LID is appended as a third path element, so subranges 3, 4 and 5
            // each yield the length of their own blob.
            var blobLengthLid = default(BlobLID).LID_BLOB_LENGTH;
            ErrorHelper.Check(entity.GetVariableSubrange(new uint[] {
              2548,
              3,
              blobLengthLid
            }, blobLengthValue));
            uint blobLength = 0;
            ErrorHelper.Check(blobLengthValue.GetValue(ref blobLength));

            ErrorHelper.Check(entity.GetVariableSubrange(new uint[] {
              2548,
              4,
              blobLengthLid
            }, retainLengthValue));
            uint retainLength = 0;
            ErrorHelper.Check(retainLengthValue.GetValue(ref retainLength));

            ErrorHelper.Check(entity.GetVariableSubrange(new uint[] {
              2548,
              5,
              blobLengthLid
            }, volatileLengthValue));
            uint volatileLength = 0;
            ErrorHelper.Check(volatileLengthValue.GetValue(ref volatileLength));
            // The lookup uses the RID read from the data block, so it finds a TypeInfo only if
            // that RID was in the type info folder or was added by a member scan.
            var typeInfo = _UserProgram.GetSwEntity(blockTypeInfo.RID) as TypeInfo;
            if (typeInfo == null) {
              _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                $"DB '{entity.Name}' with RID {entity.RID.RID:X} refers to TypeInfo {blockTypeInfo.RID:X} with ModificationTime {blockLength}, but TypeInfo does not exist."));
            }
            else {
              // The value in blockLength must equal the type info's StructModificationTime
              // exactly. Any difference gets its own message.
              if (blockLength != typeInfo.StructModificationTime)
                _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                  $"DB '{entity.Name}' with RID {entity.RID.RID:X} refers to TypeInfo {blockTypeInfo.RID:X} with ModificationTime {blockLength}, but existing TypeInfo has StructureModTime {typeInfo.StructModificationTime}."));

              // The sizes are checked only as lower bounds. Example: with SizeClassic 20, a blob
              // length of 16 is reported, while 24 passes.
              if (blobLength < typeInfo.SizeClassic)
                _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                  $"DB '{entity.Name}' with RID {entity.RID.RID:X} refers to TypeInfo {blockTypeInfo.RID:X} with classic blob length {blobLength}, but existing TypeInfo has classic size {typeInfo.SizeClassic}."));
              if (retainLength < typeInfo.SizeRetain)
                _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                  $"DB '{entity.Name}' with RID {entity.RID.RID:X} refers to TypeInfo {blockTypeInfo.RID:X} with retain blob length {retainLength}, but existing TypeInfo has retain size {typeInfo.SizeRetain}."));
              if (volatileLength < typeInfo.SizeVolatile)
                _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                  $"DB '{entity.Name}' with RID {entity.RID.RID:X} refers to TypeInfo {blockTypeInfo.RID:X} with volatile blob length {volatileLength}, but existing TypeInfo has volatile size {typeInfo.SizeVolatile}."));
            }
            // The relation is recorded even when the type info is missing. Broken is then true,
            // because the null-conditional comparison with null is always unequal. Broken is also
            // true when the modification times differ. Size mismatches never set Broken.
            _UserProgram.AddSwRelation(new TypeDefinition(block, typeInfo, blockLength != typeInfo?.StructModificationTime));
          }
        }
      }

      /// <summary>
      /// Only an InvalidOperationException from the lookup is caught. In that case the method
      /// returns with no relations added, and later failures still propagate.
      /// </summary>
      void ExtractEsInfo_E000(ClientSession session) {
        var esInfoE000 = new Automation.OMSPlus.Managed.Object();
        byte[] value = null;
        try {
          ErrorHelper.Check(session.ProxyObjectRoot.GetObjectFromID(0x8A11E000u, ref esInfoE000));
        }
        catch (InvalidOperationException) {
          return; // there contition is OK
        }
        using (esInfoE000)
        using (var esInfoE000Value = new Value()) {
          ErrorHelper.Check(esInfoE000.GetVariable(new Aid(4275), esInfoE000Value));
          ErrorHelper.Check(esInfoE000Value.GetValue(ref value));
        }
        // Read as 8-byte records in host byte order: a type info RID, then a block RID. If the
        // array length is not a multiple of 8, the last ToUInt32 call throws.
        for (int i = 0; i < value.Length; i += 8) {
          var typeInfo = _UserProgram.GetSwEntity(BitConverter.ToUInt32(value, i)) as TypeInfo;
          var block = _UserProgram.GetSwEntity(BitConverter.ToUInt32(value, i + 4)) as Block;
          // DataBlocks are excluded because ExtractTypeDefinition already links them. Pairs whose
          // entities are not both registered are skipped silently.
          if (block != null && typeInfo != null && !(block is DataBlock)) {
            _UserProgram.AddSwRelation(new TypeDefinition(block, typeInfo));
          }
        }
      }

      /// <summary>
      /// Unlike the E000 variant, this lookup is not guarded, so a missing object ends the whole
      /// extraction with an exception.
      /// </summary>
      void ExtractEsInfo_FFFF(ClientSession session) {
        var esInfoFFFF = new Automation.OMSPlus.Managed.Object();
        byte[] value = null;
        ErrorHelper.Check(session.ProxyObjectRoot.GetObjectFromID(0x8A11FFFFu, ref esInfoFFFF));
        using (esInfoFFFF)
        using (var esInfoE000Value = new Value()) {
          ErrorHelper.Check(esInfoFFFF.GetVariable(new Aid(4275), esInfoE000Value));
          ErrorHelper.Check(esInfoE000Value.GetValue(ref value));
        }
        var memoryStream = new MemoryStream(value);
        // DeflateStream reads raw deflate data and does not parse a zlib header, so the stream has
        // to start past those two bytes.
        memoryStream.Seek(2, SeekOrigin.Begin); // 2 Bytes zlib header left out deliberately 
        XElement document;
        try {
          using (var zipStream = new DeflateStream(memoryStream, CompressionMode.Decompress)) {
            document = XElement.Load(zipStream);
          }
        }
        catch (Exception ex) {
          // Malformed XML or compressed data is rethrown as DataMisalignedException. The
          // constructor does not catch that type, so it reaches the download flow. Other
          // exceptions are rethrown unchanged.
          if (ex is XmlException || ex is InvalidDataException) {
            throw new DataMisalignedException("error when trying to read plc content info. See inner exception.", ex);
          }
          throw;
        }
        // Attribute("N").Value throws a NullReferenceException if a unit has no N attribute. Units
        // whose N is empty are skipped.
        var units = document.XPathSelectElements("//SoftwareUnits/Units/U");
        foreach (var unit in units) {
          var name = unit.Attribute("N").Value;
          if (!string.IsNullOrEmpty(name)) {
            // Units are keyed by name. If an earlier unit already added this name as a reference
            // target, the stored entity is kept.
            var programUnit = new ProgramUnit(name);
            _UserProgram.AddSwEntity(programUnit);
            var blockNrs = unit.XPathSelectElements("./BlockInfo/Nrs/Nr");
            foreach (var blockNr in blockNrs) {
              var blockType = blockNr.Attribute("T").Value;
              var csvNrs = blockNr.Attribute("N").Value;
              // N holds comma-separated block numbers, and entries that do not parse as uint are
              // skipped. Example: "1,2,x" tags blocks 1 and 2.
              foreach (var nr in csvNrs.Split(',')) {
                Block block=null;
                uint id;
                if ( uint.TryParse(nr,out id) ) {
                  // Uses the same RID prefixes as GetCalleeFromCalleeList. Any other T value
                  // throws NotSupportedException, but only when one of its numbers parses.
                  switch ( blockType )
                  {
                    case "OB":
                      block = _UserProgram.GetSwEntity(0x8A320000u | id) as Block;
                      break;
                    case "FC":
                      block = ( _UserProgram.GetSwEntity(0x8A130000u | id)
                         ?? _UserProgram.GetSwEntity(0x8A210000u | id) ) as Block;
                      break;
                    case "FB":
                      block = (_UserProgram.GetSwEntity(0x8A120000u | id)
                        ?? _UserProgram.GetSwEntity(0x8A200000u | id)) as Block;
                      break;
                    case "DB":
                      block = _UserProgram.GetSwEntity(0x8A0E0000u | id) as Block;
                      break;
                    case "UDT":
                      block = (_UserProgram.GetSwEntity(0x89FD0000u | id)
                        ?? _UserProgram.GetSwEntity(0x8A240000u | id)) as Block;
                      break;
                    default:
                      throw new NotSupportedException(blockType);
                  }
                  if (block != null) {
                    // If several units list the same block, the last unit read sets the Namespace.
                    block.Namespace = name;
                  }
                }
              }
            }
            var refsToMes = unit.XPathSelectElements("./RefContainer/RefsToMe/U");
            foreach (var refsToMe in refsToMes) {
              var qualifiedName = refsToMe.Attribute("N").Value;
              var unit2 = new ProgramUnit(qualifiedName);
              // AddSwEntity returns an existing unit with the same name, so references to one unit
              // all point at a single shared entity.
              _UserProgram.AddSwRelation(
                new ProgramUnitRef(programUnit, _UserProgram.AddSwEntity(unit2) as ProgramUnit));
            }
          }
        }
      }

      /// <summary>
      ///   Adds the type infos of structured members and their relations to the calling type info
      /// </summary>
      void ScanTypeInfoMembers(ClientSession session, Automation.OMSPlus.Managed.TypeInfo typeInfo) {
        // The calling type info was registered in the first pass of ExtractConfiguredTypes.
        var callingTypeInfo = _UserProgram.GetSwEntity(typeInfo.RID.RID) as TypeInfo;
        var members = typeInfo.GetMembers<IMember>();
        foreach (var member in members) {
          uint ridOfNestedTypeInfo = 0;
          var structuredMember = member as IStructureRef;
          var arrayOfStructuredMember = member as IArrayOfStructure;

          // Only structure references and arrays of structures are followed. A member implementing
          // both takes the array's RID, because that assignment runs second.
          if ((structuredMember != null) || (arrayOfStructuredMember != null)) {
            if ( structuredMember != null ) {
              ridOfNestedTypeInfo = structuredMember.RidOfNestedTypeInfo;
            }
            if ( arrayOfStructuredMember != null ) {
              ridOfNestedTypeInfo = arrayOfStructuredMember.RidOfNestedTypeInfo;
            }

            Object nestedTypeInfoObject = null;
            // A failed lookup is reported and the member skipped; the scan of the other members
            // continues.
            if (session.ProxyObjectRoot.GetObjectFromID(ridOfNestedTypeInfo, ref nestedTypeInfoObject).Failed) {
              _UserProgram.ConsistencyReport.AddMessage(new ConsistencyMessage(
                $"TypeInfo {callingTypeInfo.Rid:X} with structured member '{member.Name}' refers to TypeInfo {ridOfNestedTypeInfo:X} that does not exist."));
              continue;
            }
            using (nestedTypeInfoObject)
            using (var nestedTypeInfo = new Automation.OMSPlus.Managed.TypeInfo()) {
              uint sizeClassic = 0;
              uint sizeRetain = 0;
              uint sizeVolatile = 0;
              ErrorHelper.Check(nestedTypeInfo.SetObject(nestedTypeInfoObject));
              nestedTypeInfo.GetTypeInfoLength(ref sizeClassic, ref sizeRetain, ref sizeVolatile);
              var swEntity = new TypeInfo(nestedTypeInfo.RID.RID, nestedTypeInfo.Name, nestedTypeInfo.ModificationTime, nestedTypeInfo.ReserveDataModified, sizeClassic, sizeRetain, sizeVolatile);
              // AddSwEntity returns the entity already registered for this RID, so the relation
              // usually points at the first-pass entity. A nested type info that is not in the
              // folder is registered here.
              _UserProgram.AddSwRelation(new SwRelation(callingTypeInfo, _UserProgram.AddSwEntity(swEntity)));
            }
          }
        }
      }

      /// <summary>
      /// Each child of the folder with id 10 becomes an SwEvent. Its linked OBs are resolved
      /// against the CodeBlocks that ExtractBlocks registered.
      /// </summary>
      void ExtractEvents(ClientSession session) {
        Object symbols = null;
        ErrorHelper.Check(session.ProxyObjectRoot.GetObjectFromID(10, ref symbols));
        using (symbols) {
          using (var iterator = new Iterator()) {
            ErrorHelper.Check(iterator.InitForEachChildIterator(symbols));
            while (iterator.CurrentObject != null) {
              using (var swEvent = new Automation.OMSPlus.Managed.Object()) {
                ErrorHelper.Check(swEvent.SetObject(iterator.CurrentObject));
                var swEntity = new SwEvent(swEvent.RID.RID, swEvent.Name);
                swEntity = _UserProgram.AddSwEntity(swEntity) as SwEvent;
                var linkedOBs = GetLinkedOBs(swEvent);
                foreach (var linkedOB in linkedOBs) {
                  _UserProgram.AddSwRelation(new SwEventRelation(swEntity, linkedOB));
                }
              }
              iterator.Next();
            }
          }
        }
      }

      /// <summary>
      /// The event's class picks which attribute holds its OB links. For a class that is not
      /// listed, no link is read.
      /// </summary>
      IEnumerable<CodeBlock> GetLinkedOBs(Automation.OMSPlus.Managed.Object swEvent) {
        var linkedOBs = new List<CodeBlock>();
        using (var obValues = new Value()) {
          if (swEvent.ClassObject.IsClass(2027)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2025), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2051)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2996), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2056)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2054), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2059)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2057), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2062)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2060), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2065)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2063), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2070)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2068), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2075)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2073), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2088)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2086), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2091)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2089), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2099)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2097), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2104)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2102), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2107)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2105), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2110)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2108), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2111)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(3228), obValues));
          }
          else if (swEvent.ClassObject.IsClass(4645)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(4646), obValues));
          }
          else if (swEvent.ClassObject.IsClass(4642)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(4643), obValues));
          }
          else if (swEvent.ClassObject.IsClass(7583)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(7587), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2012)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(3406), obValues));
          }
          else if (swEvent.ClassObject.IsClass(8398)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(8404), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2015)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2013), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2042)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2040), obValues));
          }
          else if (swEvent.ClassObject.IsClass(8439)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(8442), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2081)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2079), obValues));
          }
          else if (swEvent.ClassObject.IsClass(2024)) {
            ErrorHelper.Check(swEvent.GetLink(new Aid(2022), obValues));
          }
          // Each element holds a RID. RIDs not registered as a CodeBlock are dropped without a
          // report, so links to missing OBs do not show up as errors.
          for (uint i = 0; i < obValues.ElementCount; i++) {
            Value obValue = null;
            ErrorHelper.Check(obValues.GetValue(i, ref obValue));
            using (obValue) {
              Rid rid = default(Rid);
              ErrorHelper.Check(obValue.GetValue(ref rid));
              var ob = _UserProgram.GetSwEntity(rid.RID) as CodeBlock;
              if (ob != null) {
                linkedOBs.Add(ob);
              }
            }
          }
        }
        return linkedOBs;
      }

      UserProgram GetUserProgram() {
        return _UserProgram;
      }

      #endregion
    }

    /// <summary>
    /// A graph of entities keyed by Id plus a list of relations. Relations are kept in the order
    /// added, and duplicates are allowed.
    /// </summary>
    class UserProgram {
      /// <summary>
      /// Keys are boxed values: a uint RID for AsomEntity, the name string otherwise. Boxed keys
      /// compare by value and type, so lookups must pass uint; an int with the same number would
      /// not match.
      /// </summary>
      private Dictionary<object, SwEntity> _SwEntities = new Dictionary<object, SwEntity>();
      private List<SwRelation> _SwRelations = new List<SwRelation>();
      private ConsistencyReport _ConsistencyReport = new ConsistencyReport();

      public UserProgram() {
      }

      /// <summary>
      /// The first entity stored for an Id wins. The stored entity is returned so that callers can
      /// share that single instance.
      /// </summary>
      public SwEntity AddSwEntity(SwEntity swEntity) {
        if (_SwEntities.ContainsKey(swEntity.Id)) {
          return _SwEntities[swEntity.Id];
        }
        _SwEntities.Add(swEntity.Id, swEntity);
        return swEntity;
      }

      public void AddSwRelation(SwRelation swRelation) {
        _SwRelations.Add(swRelation);
      }

      /// <summary>
      /// Returns null for an unknown id; callers then use "as" casts to check the entity's kind.
      /// </summary>
      public SwEntity GetSwEntity(object id) {
        SwEntity result;
        if (_SwEntities.TryGetValue(id, out result)) {
          return result;
        }
        return null;
      }

      public IEnumerable<SwEntity> SwEntities
      {
        get
        {
          return _SwEntities.Values.AsEnumerable();
        }
      }

      public IEnumerable<SwRelation> SwRelations
      {
        get
        {
          return _SwRelations.AsEnumerable();
        }
      }

      public ConsistencyReport ConsistencyReport
      {
        get
        {
          return _ConsistencyReport;
        }
      }
    }

    /// <summary>
    /// Id defaults to Name, so a name-keyed entity needs a non-null Name; the dictionary rejects
    /// null keys.
    /// </summary>
    class SwEntity {
      #region Properties

      public virtual object Id {
        get { return Name; }
      }

      public string Name { get; protected set; }

      #endregion
    }

    class SwRelation {
      #region Properties

      public SwEntity Source { get; }

      public SwEntity Destination { get; }

      /// <summary>
      /// Set only by TypeDefinition relations that come from ExtractTypeDefinition.
      /// </summary>
      public bool Broken { get; }

      #endregion

      #region Constructors

      public SwRelation(SwEntity source, SwEntity destination, bool broken = false) {
        Source = source;
        Destination = destination;
        Broken = broken;
      }

      #endregion
    }

    class ConsistencyReport {
      List<ConsistencyMessage> _messages;

      public ConsistencyReport() {
        _messages = new List<ConsistencyMessage>();
      }

      public void AddMessage(ConsistencyMessage message) {
        _messages.Add(message);
      }

      /// <summary>
      /// Converts the messages to strings in insertion order and leaves the stored messages in
      /// place.
      /// </summary>
      public List<string> ExtractMessages() {
        var lines = new List<string>();
        foreach (var message in _messages) {
          lines.Add(message.ToString());
        }
        return lines;
      }
    }

    class AsomEntity: SwEntity {
      #region Properties

      public uint Rid { get; private set; }

      public override object Id {
        get { return Rid; }
      }

      #endregion Properties

      #region Constructors

      /// <summary>
      /// An empty name leaves Name null. Keying still works because Id is the RID.
      /// </summary>
      public AsomEntity(uint rid, string name = null) {
        Rid = rid;
        if (!string.IsNullOrEmpty(name)) {
          Name = name;
        }
      }

      #endregion
    }

    class Block: AsomEntity {
      #region Properties

      /// <summary>
      /// Set from the unit name by ExtractEsInfo_FFFF.
      /// </summary>
      public string Namespace { get; set; }

      #endregion

      #region Constructors

      public Block(uint rid, string name = null) : base(rid, name) { }

      #endregion
    }

    class CodeBlock : Block {
      #region Constructors

      public CodeBlock(uint rid, string name = null) : base(rid, name) { }

      #endregion
    }

    class DataBlock : Block {
      #region Constructors

      public DataBlock(uint rid, string name = null) : base(rid, name) { }

      #endregion
    }

    class UDT : Block {
      #region Constructors

      public UDT(uint rid, string name = null) : base(rid, name) { }

      #endregion
    }

    class SwEvent : AsomEntity {
      #region Constructors

      public SwEvent(uint rid, string name = null) : base(rid, name) { }

      #endregion
    }

    class SwEventRelation:SwRelation {
      #region Constructors

      public SwEventRelation(SwEvent swEvent, CodeBlock ob) : base(swEvent, ob) { }

      #endregion
    }

    class BlockCall : SwRelation {
      #region Constructors

      public BlockCall(Block caller, Block callee) : base(caller, callee) { }

      #endregion
    }

    class TypeDefinition: SwRelation {
      #region Constructors

      public TypeDefinition(Block block, TypeInfo typeInfo, bool broken=false) : base(block, typeInfo, broken) { }

      #endregion
    }

    /// <summary>
    /// Keeps the values read from the target when the entity was created. ExtractTypeDefinition
    /// compares a data block against them.
    /// </summary>
    class TypeInfo : AsomEntity {
      #region Properties

      public ulong StructModificationTime { get; }
      public ulong ReserveDataModified { get; }
      public uint SizeClassic { get; }
      public uint SizeRetain { get; }
      public uint SizeVolatile { get; }

      #endregion

      #region Constructors

      /// <summary>
      /// The structureModification argument, filled from ModificationTime by the callers, becomes
      /// StructModificationTime.
      /// </summary>
      public TypeInfo(uint rid, string name, ulong structureModification = 0, ulong reserveModified = 0, uint sizeClassic = 0, uint sizeRetain = 0, uint sizeVolatile = 0) : base(rid, name) {
        StructModificationTime = structureModification;
        ReserveDataModified = reserveModified;
        SizeClassic = sizeClassic;
        SizeRetain = sizeRetain;
        SizeVolatile = sizeVolatile;
      }

      #endregion
    }

    /// <summary>
    /// Keyed by name through SwEntity.Id, since it has no RID.
    /// </summary>
    class SwArtifact : SwEntity {
      #region Constructors

      public SwArtifact(string name) {
        Name = name;
      }

      #endregion
    }

    class ProgramUnit : SwArtifact {
      #region Constructors

      public ProgramUnit(string name) : base(name) { }

      #endregion
    }

    class ProgramUnitRef: SwRelation {
      #region Constructors

      public ProgramUnitRef(ProgramUnit source, ProgramUnit destination) : base(source, destination) { }

      #endregion
    }

    class ConsistencyMessage {
      #region Constructors

      public ConsistencyMessage(string message) {
        Message = message;
      }

      public ConsistencyMessage() { }

      #endregion

      #region Properties

      public string Message { get; set; }

      #endregion

      #region Public methods

      /// <summary>
      /// Returns Message unchanged; ExtractMessages relies on this to build its strings.
      /// </summary>
      public override string ToString() {
        return Message;
      }

      #endregion
    }

    #endregion
  }
}
