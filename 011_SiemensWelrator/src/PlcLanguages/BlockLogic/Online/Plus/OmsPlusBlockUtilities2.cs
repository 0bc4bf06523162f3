using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;

using OMSPlus = Siemens.Automation.OMSPlus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
  /// <summary>
  /// Declares the OmsPlusBlockUtilities - class containing basic functions for managed OMSP objects
  /// </summary>
  static class OmsPlusBlockUtilities2
  {
    #region constants

    private const string s_GraphBlockCreatedOrCompiledAfter_15_0 = "GraphBlockCreatedOrCompiledAfter_15_0";

    [Flags]
    public enum ChangeOperation
    {
      ProxyTree = 0x00,
      OnlineTree = 0x01,
      Both = 0x02,
      MemoryCard = 0x04,
      MicroMemoryCard = 0x08,
      // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
      Ignore = 16,
      Reset = 32,
      SetBoth = 64,
      SetFalse = 128,
      SetTrue = 256,
      TrustAll = 512,
      TrustOnline = 1024,
    }

    #endregion constants

    #region Implementation

    /// <summary>
    /// Returns the direct children of an OMSP object by walking a child iterator. A null input, an
    /// object whose RID.RID is zero, or a failed iterator initialisation all give an empty list
    /// rather than an error. Callers get a new list on each call, with the children in the order
    /// the iterator yields them.
    /// </summary>
    public static List<OMSPlus.Managed.Object> GetChildObjects(OMSPlus.Managed.Object omsPlusObject)
    {
      // The list is created before any check so that every exit path returns a non-null list,
      // empty when nothing could be read.
      List<OMSPlus.Managed.Object> childObjects = new List<OMSPlus.Managed.Object>();
      if (omsPlusObject == null)
      {
        return childObjects;
      }

      // Some principles about the managed wrapper.
      // All pointers in the wrapper could be tested against null.
      // Where the failed became true, you should not dispose the resouce.
      // It's invalid about the failed become true.
      // The failed need to check immediately about invoking the method.

      // Get the objects
      if (omsPlusObject.RID.RID != 0)
      {
        // Initialize an iterator on this object
        OMSPlus.Managed.Iterator managedIterator = new OMSPlus.Managed.Iterator();
        // InitForEachChildIterator binds the iterator to the children of omsPlusObject. Its Error
        // result is tested on the next line, before the iterator is used at all.
        OMSPlus.Managed.Error managedError = managedIterator.InitForEachChildIterator(omsPlusObject);
        if (!managedError.Failed)
        {
          // Iterate on all variables
          for (; ; )
          {
            OMSPlus.Managed.Object childObject;

            // CurrentObject turns null once the iterator has moved past the last child, and that
            // is the loop's only exit. An object with no children gives null on the first read, so
            // the list stays empty.
            childObject = managedIterator.CurrentObject;

            if (childObject == null)
            {
              break;
            }

            childObjects.Add(childObject);

            // The Error result of Next is not looked at, so the loop depends on CurrentObject
            // becoming null to stop.
            managedIterator.Next();
          }
          // The iterator is released only on the success path, after the loop has ended at the
          // first null CurrentObject.
          managedIterator.Dispose();
        }
      }

      // The same list is returned whether or not the RID test or iterator initialisation passed.
      return childObjects;
    }

    /// <summary>
    /// Gets a binary blob to store in IES. It is an XML stream
    /// consisting of Block creation-time and a Timestamp describing the last compile operation for 
    /// this Block on this PLC.
    /// </summary>
    /// <param name="iecplObject"></param>
    /// <param name="coreObj"></param>
    /// <returns></returns>
    public static byte[] GetIdentES(IIECPLObject iecplObject, ICoreObject coreObj)
    {
      byte[] tmp;

      // coreObj is required because nearly every section below reads from it. iecplObject may be
      // null and is then looked up from coreObj.
      if (null == coreObj) { throw new ArgumentNullException("coreObj"); }

      if (null == iecplObject)
      {
        // The looked-up object is used without a null test further down (AutoNumber,
        // LoadableBinary), so coreObj must map to an IECPL object.
        iecplObject = IecplUtilities.GetIECPLObject(coreObj);
      }
      // 800 is only the builder's starting capacity; it grows as needed for larger IdentES
      // documents.
      var sb = new StringBuilder(800);

      using (TextWriter tw = new StringWriter(sb))
      {
        // WriteStartDocument is not called, so no XML declaration is written and the text begins
        // directly with the IdentES element.
        XmlTextWriter writer = new XmlTextWriter(tw);

        // IdentES is the root element. Every element written below is nested inside it until the
        // WriteEndElement at the end of the using block, so all sections must stay balanced
        // between start and end calls.
        writer.WriteStartElement("IdentES");
        writer.WriteAttributeString("version", "2.0");

        ICoreAttributes attr = coreObj.GetCoreAttributes();
        // Author and Version are written only when non-empty, so an empty value and a missing
        // value produce the same stream.
        if (!string.IsNullOrEmpty(attr.Author))
        {
          writer.WriteElementString("CoreAuthor", (attr.Author));
        }
        if (!string.IsNullOrEmpty(attr.Version))
        {
          writer.WriteElementString("CoreVersion", (attr.Version));
        }

        var objectType = coreObj.GetObjectType();
        // AutoNumber is skipped for user data types (UserTypeData) and written for every other
        // object type.
        if (!objectType.IsTypeOf(UserTypeData.FullName))
        {
          writer.WriteElementString("AutoNumber", iecplObject.AutoNumber.ToString());
        }
        var loadableBinary = iecplObject.LoadableBinary;
        if (loadableBinary != null)
        {
          // CompileTime is stored as DateTime ticks, an integer count of 100-nanosecond units. For
          // example, 10,000,000 ticks is one second, so comparing two streams compares whole
          // integers rather than formatted dates.
          writer.WriteElementString("CompileTime", loadableBinary.CompileTime.Ticks.ToString());
        }

        // TimeStampData - optional (GSD, Types, SFBT, ...)
        // Save them to be compared in OB-Calls
        ITimestampData timestampData = coreObj.GetAttributeSet<ITimestampData>(false);
        if (timestampData != null)
        {
          // The timestamp data is written by the IFR extension into the same writer, at this
          // position inside IdentES.
          TimeStampDataIFRExtension.SaveTimeStampDataToIFR(timestampData, writer);
        }

        IObjectOriginInfoData objectOriginInfoData = coreObj.GetAttributeSet<IObjectOriginInfoData>(false);
        if (objectOriginInfoData != null)
        {
          // Origin info, when present, is written by its IFR utility into the same writer right
          // after the timestamp data.
          ObjectOriginInfoIFRUtilities.SaveObjectOriginInfoDataToIFR(objectOriginInfoData, writer);
        }

        // handle a datablock instance with different name in block tree
        if (objectType.IsTypeOf(DataBlockData.FullName))
        {
          // The DatablockType element is opened for every data block before the source data is
          // tested. When IGeneralDataBlockSourceData is missing, it is written with no attributes.
          writer.WriteStartElement("DatablockType");

          IGeneralDataBlockSourceData generalDataBlockSourceData = coreObj.GetAttributeSet<IGeneralDataBlockSourceData>();
          if (generalDataBlockSourceData != null)
          {
            writer.WriteAttributeString("type", generalDataBlockSourceData.Type.ToString());
            writer.WriteAttributeString("oftype", generalDataBlockSourceData.OfType.ToString());
            writer.WriteAttributeString("ofnumber", generalDataBlockSourceData.OfNumber.ToString());

            // The IsGeneratedFrom link is tried first. GeneratedFromMaster is consulted only when
            // that link yields null.
            ICoreObject generatedFromType = coreObj.GetLinkedObject(DataBlockData.IsGeneratedFrom) ?? coreObj.GetLinkedObject(DataBlockData.GeneratedFromMaster);
            if (generatedFromType != null)
            {
              // When the object the DB was generated from is a library type, its type and version
              // GUIDs and its OriginalPartName are written. Otherwise only that object's current
              // name goes into ofname.
              if (PLCLibraryUtilities.GetLibraryTypeGuidInformations(generatedFromType, out string typeGuid, out string typeVersionGuid, out ICoreObject libraryProject))
              {
                // If library type is a typical MODBUS library type, we save library projectpath to IES, else we record DB's TypeGuid,VersionGuid instead of its DB type's
                writer.WriteAttributeString("ofTypeTypeGuid", typeGuid);
                writer.WriteAttributeString("ofTypeVersionGuid", typeVersionGuid);

                // The prefix test is case-insensitive and uses the DB's own name, not the type's.
                // A DB named mb_client gets the MODBUS path, while one named Motor1 matches
                // neither prefix and gets no libraryPath attribute.
                if (attr.Name.StartsWith("MB_", StringComparison.InvariantCultureIgnoreCase))
                {
                  writer.WriteAttributeString("libraryPath", @"\Lib\Sys\MODBUS");
                }
                else if (attr.Name.StartsWith("USS_", StringComparison.InvariantCultureIgnoreCase))
                {
                  writer.WriteAttributeString("libraryPath", @"\Lib\Sys\USS");
                }
                IGeneralBlockSourceData srcData = generatedFromType.GetAttributeSet<IGeneralBlockSourceData>();
                // In the library branch, ofname holds the type's OriginalPartName rather than its
                // current name, so a renamed library type still stores its original part name.
                writer.WriteAttributeString("ofname", srcData.OriginalPartName); // store the ofname to identes for system library DB                           
              }
              else
              {
                // Types that are not library types store their current core name as ofname.
                string ofName = generatedFromType.GetCoreAttributes().Name;
                writer.WriteAttributeString("ofname", ofName);
              }
            }
          }
          // Closes DatablockType, whether or not any attributes were written.
          writer.WriteEndElement();
        }

        // export the library type information
        if (LibraryTypeHelperFacade.Instance.IsUserLibraryType(coreObj))
          LibraryTypeHelperFacade.Instance.ExportLibraryTypeInformation(ExportMode.SaveToIFR, coreObj, writer);

        // NOTE: block is a user library element
        if (PLCLibraryUtilities.GetLibraryTypeGuidInformations(coreObj, out string partGuid, out string versionGuid, out ICoreObject libProject))
        {
          // attr is fetched again, so the name test below uses core attributes read at this point.
          attr = coreObj.GetCoreAttributes();

          // IsSystemLibraryElement records the block's own GUIDs and original part name. The same
          // case-insensitive MB_ and USS_ prefix rule used for data blocks picks the libraryPath
          // here.
          writer.WriteStartElement("IsSystemLibraryElement");
          writer.WriteAttributeString("TypeGuid", partGuid);
          writer.WriteAttributeString("VersionGuid", versionGuid);
          // Store OriginalPartName in IES to sort blocks from different library versions
          var genBlkSrcData = coreObj.GetAttributeSet<IGeneralBlockSourceData>();
          writer.WriteAttributeString("OriginalPartName", genBlkSrcData.OriginalPartName);
          if (attr.Name.StartsWith("MB_", StringComparison.InvariantCultureIgnoreCase))
          {
            writer.WriteAttributeString("libraryPath", @"\Lib\Sys\MODBUS");
          }
          else if (attr.Name.StartsWith("USS_", StringComparison.InvariantCultureIgnoreCase))
          {
            writer.WriteAttributeString("libraryPath", @"\Lib\Sys\USS");
          }
          writer.WriteEndElement();
        }

        // The cast yields null for objects that are not blocks, and every block-only section below
        // is guarded by that null test.
        IBlock m_OmsPlusObj = iecplObject as IBlock;

        // NOTE: This method may be called on IBlockTypeLibraryElement which are not IBlocks
        if (m_OmsPlusObj != null)
        {
          // OnlySymbolicAccess is written as the bool string "True" or "False".
          writer.WriteElementString("OnlySymbolicAccess", m_OmsPlusObj.OnlySymbolicAccess.ToString());
          // since the check of generated DB is only based on TimestampData,
          // we should avoid the situation when switching WH-Setting, generated DB will not be recognized as changed
          // so only set "IecCheck" into IES for CodeBlock
          if (m_OmsPlusObj is ICodeBlock)
          {
            // IecCheck is read through GetBlockAttribute and written as its ToString form, only
            // for code blocks.
            writer.WriteElementString("IecCheck", m_OmsPlusObj.GetBlockAttribute(BlockAttribute.IECCheck).ToString());
          }
        }

        // Header container from SrcData
        VelvoTroHeaderData headerData = coreObj.GetAttributeSet<VelvoTroHeaderData>();
        // HeaderData is written for every object, with one attribute for each non-empty header
        // field. headerData is used without a null test, so the attribute set must exist on
        // coreObj.
        writer.WriteStartElement("HeaderData");
        if (!string.IsNullOrEmpty(headerData.HeaderAuthor))
        {
          writer.WriteAttributeString("Author", headerData.HeaderAuthor);
        }
        if (!string.IsNullOrEmpty(headerData.HeaderFamily))
        {
          writer.WriteAttributeString("Family", headerData.HeaderFamily);
        }
        if (!string.IsNullOrEmpty(headerData.HeaderName))
        {
          writer.WriteAttributeString("Name", headerData.HeaderName);
        }
        if (!string.IsNullOrEmpty(headerData.HeaderVersion))
        {
          writer.WriteAttributeString("Version", headerData.HeaderVersion);
        }
        writer.WriteEndElement();

        if (m_OmsPlusObj != null)
        {
          // When no OB constant manager service is available for the block, neither OB_Constant
          // nor OBInterfaceType is written.
          IOBConstantManger obConstantManager = InternalUtilities.GetLanguageService<IOBConstantManger>(m_OmsPlusObj);
          if (obConstantManager != null)
          {
            Siemens.Automation.DomainServices.IBLTag obConstTag = obConstantManager.GetConstantTag(coreObj);
            if (obConstTag != null)
            {
              // OB_Constant carries only the constant tag's name and is skipped when no tag is
              // found for coreObj.
              writer.WriteStartElement("OB_Constant");
              writer.WriteAttributeString("Name", obConstTag.Name);
              writer.WriteEndElement();
            }

            // The cast assumes that a block for which an OB constant manager service is found is
            // an IPlusCodeBlock.
            IPlusOBData obData = ((IPlusCodeBlock)m_OmsPlusObj).OBData;
            writer.WriteElementString("OBInterfaceType", obData.OBInterfaceKind.ToString());
          }
        }

        if (m_OmsPlusObj != null)
        {
          // IsSystem is written for every block, as "True" or "False".
          writer.WriteElementString("IsSystem", m_OmsPlusObj.IsSystem.ToString());
        }

        if (m_OmsPlusObj != null && m_OmsPlusObj.IsKnowHowProtected)
        {
          // ProtectionVersionId is read as a boxed int and unboxed with a direct cast. Only the
          // Common_V1_0 and Common_V1_1 modes add the IV, salt, optional password id and
          // verification tag; other versions record only the id.
          int protectionVersion = (int)m_OmsPlusObj.GetExpandoBlockAttribute("ProtectionVersionId");
          writer.WriteElementString("ProtectionVersionId", protectionVersion.ToString());
          if (protectionVersion == (int)Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection.EncryptionModes.Common_V1_0 ||
              protectionVersion == (int)Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection.EncryptionModes.Common_V1_1)
          {
            writer.WriteElementString("ProtectionIV", (string)m_OmsPlusObj.GetExpandoBlockAttribute("ProtectionIV"));
            writer.WriteElementString("ProtectionSalt", (string)m_OmsPlusObj.GetExpandoBlockAttribute("ProtectionSalt"));
            // PasswordId uses "as string", so a missing or non-string value becomes null and its
            // element is skipped. The other expando strings here use a direct cast.
            string passwordId = m_OmsPlusObj.GetExpandoBlockAttribute("PasswordId") as string;
            if (!string.IsNullOrEmpty(passwordId))
            {
              writer.WriteElementString("PasswordId", passwordId);
            }
            writer.WriteElementString("VerificationTag", (string)m_OmsPlusObj.GetExpandoBlockAttribute("VerificationTag"));
          }
        }

        // The write protection section is written only when a write protection password is defined
        // for the block.
        if (m_OmsPlusObj != null && m_OmsPlusObj.CurrentWriteProtectionState.WriteProtectionPasswordDefined)
        {
          writer.WriteElementString("WriteProtectionPassword", (string)m_OmsPlusObj.GetExpandoBlockAttribute("WriteProtectionPassword"));
          writer.WriteElementString("WriteProtectionSalt", (string)m_OmsPlusObj.GetExpandoBlockAttribute("WriteProtectionSalt"));
          writer.WriteElementString("WriteProtectionIV", (string)m_OmsPlusObj.GetExpandoBlockAttribute("WriteProtectionIV"));
          CoreBlob writeProtectionDataBlob = (CoreBlob)m_OmsPlusObj.GetExpandoBlockAttribute("WriteProtectionData");
          // A missing or empty blob writes no WriteProtectionData element. Otherwise the bytes are
          // hex-encoded by WriteBinHex, two characters per byte, so 3 bytes become 6 characters.
          if (writeProtectionDataBlob != null && writeProtectionDataBlob.Length > 0)
          {
            byte[] writeProtectionData = writeProtectionDataBlob.ReadToArray();
            writer.WriteStartElement("WriteProtectionData");
            writer.WriteBinHex(writeProtectionData, 0, writeProtectionData.Length);
            writer.WriteEndElement();
          }
          // WriteProtection is written only when true, so its absence in the stream means the
          // block is not currently write protected.
          if (m_OmsPlusObj.IsWriteProtected)
          {
            writer.WriteElementString("WriteProtection", true.ToString());
          }
        }

        // Each expando attribute in this section is looked up by name and written as an element
        // only when the attribute is set. An unset attribute leaves no element rather than an
        // empty one.
        IGenericAttributeSet expandoCoreAttributeSet = coreObj.GetIECPLExpandoData();
        if (expandoCoreAttributeSet != null)
        {
          if (expandoCoreAttributeSet.GetAttribute("CompiledWithESVersion") != null)
          {
            writer.WriteElementString("CompiledWithESVersion", expandoCoreAttributeSet.GetAttribute("CompiledWithESVersion").ToString());
          }

          // If a block with known ident numbers and new or renamed symbols is compiled, new idents may be assigned to these symbols
          // occupying ident numbers that were previously assigned to different symbols but have not been released before this compile.
          // Consider a sequence <delete/create/compile/delete/>, where compile took new idents for the created symbols. Then delete
          // actually cleans up these symbols because there are no references to the deleted symbols, it has the effect that the new
          // idents are not available on the high end ES any more. For this reason ES always performs a conformance check: if
          // objects compiled against a PLC-block get offline deleted, then they are marked as nonconforming, if the conformance does
          // not hold any more. Furthermore, in this situation it performs a renumber check to prevent situations as described initially.

          ICompileInformation compilerService = InternalUtilities.GetLanguageService<ICompileInformation>(IecplUtilities.GetIECPLObject(coreObj));
          // Both blocking ident strings come from the compile information service for coreObj's
          // IECPL object and are written only when non-empty.
          string identsString = compilerService.RenumberBlockingIdentsString;
          if (!string.IsNullOrEmpty(identsString))
          {
            writer.WriteElementString("RenumberBlockingIdents", identsString);
          }
          identsString = compilerService.RenameBlockingIdentsString;
          if (!string.IsNullOrEmpty(identsString))
          {
            writer.WriteElementString("RenameBlockingIdents", identsString);
          }

          if (expandoCoreAttributeSet.GetAttribute("SymbolInformationRequested") != null)
          {
            string symbolInformationRequested = expandoCoreAttributeSet.GetAttribute("SymbolInformationRequested").ToString();
            writer.WriteElementString("SymbolInformationRequested", symbolInformationRequested);
          }

          if (expandoCoreAttributeSet.GetAttribute("SymbolInformationPathRequested") != null)
          {
            string symbolInformationPathRequested = expandoCoreAttributeSet.GetAttribute("SymbolInformationPathRequested").ToString();
            writer.WriteElementString("SymbolInformationPathRequested", symbolInformationPathRequested);
          }

          if (expandoCoreAttributeSet.GetAttribute("SyncCycleObApplCycle") != null)
          {
            // The attribute is unboxed as float, so it must be stored as a boxed float.
            // float.ToString formats with the current culture, so the decimal separator follows
            // that culture.
            float syncCycleObApplCycle = (float)expandoCoreAttributeSet.GetAttribute("SyncCycleObApplCycle");
            writer.WriteElementString("SyncCycleObApplCycle", syncCycleObApplCycle.ToString());
          }

          if (expandoCoreAttributeSet.GetAttribute("CodeVersion1") != null)
          {
            string codeVersion1 = expandoCoreAttributeSet.GetAttribute("CodeVersion1").ToString();
            writer.WriteElementString("CodeVersion1", codeVersion1);
          }

          // The element is named with the full attribute key, so the stored element name and the
          // expando key are the same string.
          if (expandoCoreAttributeSet.GetAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback") != null)
          {
            string strReadBackEnabled = expandoCoreAttributeSet.GetAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback").ToString();
            writer.WriteElementString("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback", strReadBackEnabled);
          }

          // Block appearance is read once into a local and written by its ToString form when set.
          object blockAppearanceObject = expandoCoreAttributeSet.GetAttribute("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance");
          if (blockAppearanceObject != null)
          {
            writer.WriteElementString("PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance", blockAppearanceObject.ToString());
          }

          if (expandoCoreAttributeSet.GetAttribute("ReleaseCount") != null)
          {
            string saveReleaseCount = expandoCoreAttributeSet.GetAttribute("ReleaseCount").ToString();
            writer.WriteElementString("ReleaseCount", saveReleaseCount);
          }

          if (expandoCoreAttributeSet.GetAttribute("KHP_BLOCK_MODEL_VERSION") != null)
          {
            string modelVersion = expandoCoreAttributeSet.GetAttribute("KHP_BLOCK_MODEL_VERSION").ToString();
            writer.WriteElementString("KHP_BLOCK_MODEL_VERSION", modelVersion);
          }

          // Download history is appended into the same writer under the element name
          // DownloadHistory.
          DownloadHistory.AddDownloadHistoryIFR(expandoCoreAttributeSet, writer, "DownloadHistory");

          // Language and functionality levels are written only for blocks or user data types.
          // Other object types skip them even when the attributes are set.
          if (m_OmsPlusObj != null || coreObj.IsTypeOf(typeof(UserTypeData)))
          {
            if (expandoCoreAttributeSet.GetAttribute("BlockLanguageLevel") != null)
            {
              writer.WriteElementString("BlockLanguageLevel", expandoCoreAttributeSet.GetAttribute("BlockLanguageLevel").ToString());
            }

            if (expandoCoreAttributeSet.GetAttribute("TargetFamily") != null)
            {
              writer.WriteElementString("TargetFamily", expandoCoreAttributeSet.GetAttribute("TargetFamily").ToString());
            }

            if (expandoCoreAttributeSet.GetAttribute("ESFunctionalityLevel") != null)
            {
              writer.WriteElementString("ESFunctionalityLevel", expandoCoreAttributeSet.GetAttribute("ESFunctionalityLevel").ToString());
            }

            if (expandoCoreAttributeSet.GetAttribute("ESLanguageLevel") != null)
            {
              writer.WriteElementString("ESLanguageLevel", expandoCoreAttributeSet.GetAttribute("ESLanguageLevel").ToString());
            }
          }

          if (expandoCoreAttributeSet.GetAttribute("IsCurrentInterfaceViewTextual") != null)
          {
            string strIsCurrentInterfaceViewTextual = expandoCoreAttributeSet.GetAttribute("IsCurrentInterfaceViewTextual").ToString();
            writer.WriteElementString("IsCurrentInterfaceViewTextual", strIsCurrentInterfaceViewTextual);
          }

          if (expandoCoreAttributeSet.GetAttribute("ExternalSignature") != null)
          {
            string saveExtSignature = expandoCoreAttributeSet.GetAttribute("ExternalSignature").ToString();
            writer.WriteElementString("ExternalSignature", saveExtSignature);
          }

          if (expandoCoreAttributeSet.GetAttribute("ExternalAdditionalMAC") != null)
          {
            // The blob is read with a null default. A missing or empty blob writes no
            // ExternalAdditionalMAC element; otherwise it is hex-encoded like the write protection
            // data.
            CoreBlob blob = expandoCoreAttributeSet.GetAttribute<CoreBlob>("ExternalAdditionalMAC", null);
            if (blob != null && blob.Length > 0)
            {
              byte[] mac = blob.ReadToArray();
              writer.WriteStartElement("ExternalAdditionalMAC");
              writer.WriteBinHex(mac, 0, mac.Length);
              writer.WriteEndElement();
            }
          }

          if (m_OmsPlusObj != null)
          {
            IDataBlock dataBlock = m_OmsPlusObj as IDataBlock;
            // Retentivity is written only for motion-control signal DBs, or for data blocks of the
            // GDB, DRCubAndMCGearMotion or DRGearMotionCube kind.
            if (m_OmsPlusObj.Blocktype == BlockClass.DataBlockSignalMotionControl
                || (dataBlock != null && (dataBlock.DatablockType.Type == Lang.BlockHandling.DOLExternal.DatablockType.GDB
                                          || dataBlock.DatablockType.Type == Lang.BlockHandling.DOLExternal.DatablockType.DRCubAndMCGearMotion
                                          || dataBlock.DatablockType.Type == Lang.BlockHandling.DOLExternal.DatablockType.DRGearMotionCube
                                         )
                   )
               )
            {
              if (expandoCoreAttributeSet.GetAttribute("Retentivity") != null)
              {
                string detailedRetentivity = expandoCoreAttributeSet.GetAttribute("Retentivity").ToString();
                writer.WriteElementString("Retentivity", detailedRetentivity);
              }
            }
          }
        }

        // The linked loadable binaries are fetched as full objects and released by the using
        // block. MAC is written only when exactly one binary is linked, so zero or two or more
        // links produce no MAC element.
        using (var macs = coreObj.GetLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries,
          GetLinkedObjectsFlags.GetFullObject))
        {
          if (macs.Count == 1)
          {
            CoreBlob macBlob = macs[0].GetExpandoAttribute<CoreBlob>("MAC");
            if (macBlob != null && macBlob.Length > 0)
            {
              byte[] mac = macBlob.ReadToArray();
              writer.WriteStartElement("MAC");
              writer.WriteBinHex(mac, 0, mac.Length);
              writer.WriteEndElement();
            }
          }
        }

        // AdditionalLoadableBinaryData is opened whenever a loadable binary exists. For a block
        // that is neither a Plus code block nor a Plus data block, it carries at most the
        // LibraryConformance attribute.
        if (loadableBinary != null)
        {
          writer.WriteStartElement("AdditionalLoadableBinaryData");
          if (LibraryTypeHelperFacade.Instance.EnabledCoreObjectType(coreObj))
          {
            // The conformance flags are written as their integer value, so several combined flags
            // appear as one number.
            int constTypeNonConformityFlags = (int)loadableBinary.LibraryConformance;
            writer.WriteAttributeString("LibraryConformance", constTypeNonConformityFlags.ToString());
          }
          if (m_OmsPlusObj is IPlusCodeBlock)
          {
            // The cast assumes a Plus code block's loadable binary implements
            // IPlusLoadableCodeBlockBinary; the lengths, offsets and CRC values are then written
            // as attribute strings.
            IPlusLoadableCodeBlockBinary plusLoadableBinary = (IPlusLoadableCodeBlockBinary)loadableBinary;

            writer.WriteAttributeString("PenaltyBytes", plusLoadableBinary.PenaltyBytes.ToString());
            writer.WriteAttributeString("UnencryptedCodeBinaryLength", plusLoadableBinary.GetUnencryptedCodeBinaryLength().ToString());
            writer.WriteAttributeString("BlockNameOffset", plusLoadableBinary.GetBlockNameOffset().ToString());
            writer.WriteAttributeString("FailSafeCrcCode", plusLoadableBinary.CrcCode.ToString());
            writer.WriteAttributeString("FailSafeCrcOpti", plusLoadableBinary.CrcOpti.ToString());
            writer.WriteAttributeString("ClosedImmediateCrc", plusLoadableBinary.CrcClosedImm.ToString());
            writer.WriteAttributeString("LoadMemoryLength", plusLoadableBinary.LoadMemoryRequired.ToString());
          }
          else if (m_OmsPlusObj is IPlusDataBlock)
          {
            // Data blocks record only the load memory length of their binary.
            IPlusLoadableBinary plusLoadableBinary = (IPlusLoadableBinary)loadableBinary;

            writer.WriteAttributeString("LoadMemoryLength", plusLoadableBinary.LoadMemoryRequired.ToString());
          }
          writer.WriteEndElement();
        }

        // The serializer returns an XElement or null. When present, it is written as a subtree of
        // IdentES at this point.
        XElement idExtensionIFRDescriptor = DataBagHostSerializationSupport.Serialize(coreObj, true);
        if (idExtensionIFRDescriptor != null)
        {
          idExtensionIFRDescriptor.WriteTo(writer);
        }

        IGenericAttributeSet extensionDataSet = coreObj.GetExpandoAttributes();
        if (extensionDataSet != null)
        {
          // OpnsCustomer comes from the plain expando attributes, not from the IECPL expando set
          // read above.
          object opnsCustomer = extensionDataSet.GetAttribute("OpnsCustomer");

          if (opnsCustomer != null)
          {
            writer.WriteElementString("OpnsCustomer", opnsCustomer.ToString());
          }
        }

        // The Graph flag defaults to false when unset, and its element is written only when the
        // flag is true.
        if (coreObj.GetExpandoAttribute<bool>(s_GraphBlockCreatedOrCompiledAfter_15_0, false))
        {
          writer.WriteElementString(s_GraphBlockCreatedOrCompiledAfter_15_0, true.ToString());
        }


        // Closes the IdentES root opened at the start, which completes the document held in sb.
        writer.WriteEndElement();
      }

      // The XML text is encoded as UTF-8. Non-ASCII characters in names or authors take two or
      // more bytes each; for example, "ä" becomes 2 bytes.
      tmp = Encoding.UTF8.GetBytes(sb.ToString());
      return tmp;
    }

    /// <summary>
    /// Get the attributeType from OmsPlusObject
    /// </summary>
    /// <param name="omsPlusObject"></param>
    /// <param name="AID">the attributeID</param>
    /// <returns>the attribute type</returns>
    public static int GetAttributeType(OMSPlus.Managed.Object omsPlusObject, UInt32 AID)
    {
      // Returns -1 for a null object or a failed read. Otherwise it returns the value's VT as an
      // int, which GetAttributeValue compares against ScalarValueType members.
      if (omsPlusObject != null)
      {
        OMSPlus.Managed.Value attribute = new OMSPlus.Managed.Value();
        OMSPlus.Managed.Aid attributeId = new OMSPlus.Managed.Aid(AID);
        // The Value is disposed on both the failure and the success path before returning.
        OMSPlus.Managed.Error managedError = omsPlusObject.GetVariable(attributeId, attribute);
        if (managedError.Failed)
        {
          attribute.Dispose();
          return -1;
        }
        else
        {
          int result = (int)attribute.VT;
          attribute.Dispose();
          return result;
        }
      }
      else
      {
        return -1;
      }
    }

    /// <summary>
    /// Gets the value of an attribute of a managed OMSP object
    /// </summary>
    /// <param name="omsPlusObject"></param>
    /// <param name="attributeID"></param>
    /// <returns></returns>
    public static object GetAttributeValue(OMSPlus.Managed.Object omsPlusObject, uint attributeID)
    {
      // The error handler is used only to report a failed typed read after the switch.
      OmspErrorHandling omspErrorHandling = new OmspErrorHandling();
      OMSPlus.Managed.Value value = new OMSPlus.Managed.Value();
      OMSPlus.Managed.Aid aid = new OMSPlus.Managed.Aid(attributeID);
      // omsPlusObject is used without a null test, so it must not be null. A failed read throws
      // ArgumentException after the Value is disposed.
      OMSPlus.Managed.Error managedError = omsPlusObject.GetVariable(aid, value);
      if (managedError.Failed)
      {
        value.Dispose();
        throw new ArgumentException("Invalid argument <attributeID> for GetAttributeValue()");
      }

      // GetAttributeType reads the same attribute a second time. If that second read fails, it
      // returns -1, which matches no case, so the default branch throws.
      int type = GetAttributeType(omsPlusObject, attributeID);
      // This placeholder is replaced in every case that reaches the end of the switch; the default
      // case throws before it could be returned.
      object attributeValue = new object();
      switch (type)
      {
        // Each case reads into a local of the matching CLR or wrapper type through the ref
        // overload of GetValue, then boxes it into attributeValue.
        case (int)OMSPlus.Managed.ScalarValueType.Bit:
          bool boolValue = false;
          managedError = value.GetValue(ref boolValue);
          attributeValue = boolValue;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Int8:
          OMSPlus.Managed.Int8 int8Value = new OMSPlus.Managed.Int8(0);
          managedError = value.GetValue(ref int8Value);
          attributeValue = int8Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.UInt16:
          ushort uint16Value = 0;
          managedError = value.GetValue(ref uint16Value);
          attributeValue = uint16Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.UInt32:
          uint uint32Value = 0;
          managedError = value.GetValue(ref uint32Value);
          attributeValue = uint32Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.UInt64:
          ulong uint64Value = 0;
          managedError = value.GetValue(ref uint64Value);
          attributeValue = uint64Value;
          break;

        // Unknown1 is read into an Int8 wrapper, the same way as the Int8 case.
        case (int)OMSPlus.Managed.ScalarValueType.Unknown1:
          OMSPlus.Managed.Int8 unknown1Value = new OMSPlus.Managed.Int8(0);
          managedError = value.GetValue(ref unknown1Value);
          attributeValue = unknown1Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Int16:
          short int16Value = 0;
          managedError = value.GetValue(ref int16Value);
          attributeValue = int16Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Int32:
          int int32Value = 0;
          managedError = value.GetValue(ref int32Value);
          attributeValue = int32Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Int64:
          long int64Value = 0;
          managedError = value.GetValue(ref int64Value);
          attributeValue = int64Value;
          break;

        case (int)OMSPlus.Managed.ScalarValueType.BitSet16:
          OMSPlus.Managed.Bitset16 bitSet16Value = new OMSPlus.Managed.Bitset16(0);
          managedError = value.GetValue(ref bitSet16Value);
          attributeValue = bitSet16Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.BitSet32:
          OMSPlus.Managed.Bitset32 bitSet32Value = new OMSPlus.Managed.Bitset32(0);
          managedError = value.GetValue(ref bitSet32Value);
          attributeValue = bitSet32Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.BitSet64:
          OMSPlus.Managed.Bitset64 bitSet64Value = new OMSPlus.Managed.Bitset64(0);
          managedError = value.GetValue(ref bitSet64Value);
          attributeValue = bitSet64Value;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Float:
          float floatValue = 0;
          managedError = value.GetValue(ref floatValue);
          attributeValue = floatValue;
          break;

        case (int)OMSPlus.Managed.ScalarValueType.Timestamp:
          OMSPlus.Managed.Timestamp timestampValue = new OMSPlus.Managed.Timestamp(0);
          managedError = value.GetValue(ref timestampValue);
          attributeValue = timestampValue;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Timespan:
          OMSPlus.Managed.Timespan timespanValue = new OMSPlus.Managed.Timespan(0);
          managedError = value.GetValue(ref timespanValue);
          attributeValue = timespanValue;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.RID:
          OMSPlus.Managed.Rid ridValue = new OMSPlus.Managed.Rid(attributeID);
          managedError = value.GetValue(ref ridValue);
          attributeValue = ridValue;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.AID:
          OMSPlus.Managed.Aid aidValue = new OMSPlus.Managed.Aid(attributeID);
          managedError = value.GetValue(ref aidValue);
          attributeValue = aidValue;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.Blob:
          // Blob values start as an empty array that the ref overload replaces with the
          // attribute's bytes.
          byte[] blobValue = new byte[0];
          managedError = value.GetValue(ref blobValue);
          attributeValue = blobValue;
          break;
        case (int)OMSPlus.Managed.ScalarValueType.String:
          string stringValue = "";
          managedError = value.GetValue(ref stringValue);
          attributeValue = stringValue;
          break;
        // Any type without a case, including -1 from a failed type read, disposes the Value and
        // throws BlockLogicException.
        default:
          {
            value.Dispose();
            throw new BlockLogicException("Not supported attribute type. Incompatible PLC version, or AS Object Model?");
          }
      }

      // A failed typed read is reported through ShowError but does not throw. The method still
      // returns attributeValue, holding whatever the ref local contains after the failed call.
      if (managedError.Failed)
      {
        omspErrorHandling.ShowError(managedError, null, false, null);
      }
      // The value is disposed here, or before the earlier failure or the default case throws.
      value.Dispose();
      return attributeValue;
    }


    /// <summary>
    /// Extension method that sums the element sizes of every entry in a sparse array value. If the
    /// iterator cannot be bound, it returns 0; on a failed element read, it returns the sum so far.
    /// For example, with elements of size 4 and 6 the result is 10, but if the second read fails it
    /// is 4.
    /// </summary>
    public static long SparseArrayGetSize(this OMSPlus.Managed.Value refData)
    {
      long mediumSize = 0;

      // The using block releases the iterator on the early returns as well as at the normal end.
      using (OMSPlus.Managed.ArrayValueIterator it = new OMSPlus.Managed.ArrayValueIterator())
      {
        var err = it.SetIteratingValue(refData);
        if (!err.Succeeded)
        {
          return mediumSize;
        }
        while (!it.Done())
        {
          // The same key is used both to fetch the item and to ask that item for its element size.
          uint key = it.ElementKey;
          OMSPlus.Managed.Value item = null;
          err = refData.GetValue(key, ref item);
          // C# allows using on a null reference, so an item left null by a failed read does not
          // throw on disposal; the error test inside then returns the partial sum.
          using (item)
          {
            if (!err.Succeeded)
            {
              return mediumSize;
            }
            mediumSize += item.GetElementSize(key);
          }

          // The iterator advances after each item is disposed, and the loop ends when Done reports
          // true.
          it.Next();
        }
      }
      return mediumSize;
    }


    /// <summary>
    /// Fill a screen-text to SparseArrayValue in specific key
    /// </summary>
    /// <param name="sparseArray"></param>
    /// <param name="content"></param>
    /// <param name="key"></param>
    static public void FillSparseArrayOfString(OMSPlus.Managed.Value sparseArray, string content, uint key)
    {
      // Stores content as a string element under key in sparseArray. Each failure returns
      // silently, so the caller gets no signal whether the entry was written.
      OMSPlus.Managed.Value element = new OMSPlus.Managed.Value();
      if (element.SetValue(content).Failed)
      {
        return;
      }
      if (sparseArray.SetValue(key, element).Failed)
      {
        return;
      }
      // The element is disposed once both the string and the keyed store calls have succeeded.
      element.Dispose();
    }

    /// <summary>
    /// Create an empty OMSPlus.Managed.Value as SparseArray
    /// The ArrayItemType is determined according to managedValueType, and can't be changed
    /// </summary>
    /// <param name="type">The OMSPlus.Managed.ScalarValueType of Array Item</param>
    /// <returns>the empty OMSPlus.Managed.Value</returns>
    static public OMSPlus.Managed.Value CreateSparseArrayOfType(OMSPlus.Managed.ScalarValueType type)
    {
      // SparseMedium is requested for every call, whatever scalar item type is passed; only the
      // item type varies.
      OMSPlus.Managed.ValueType managedValueType = new OMSPlus.Managed.ValueType(type, OMSPlus.Managed.ArrayValueType.SparseMedium); // Only support SparseArray
      OMSPlus.Managed.Value result = new OMSPlus.Managed.Value();
      // When the empty array cannot be created, null is returned, so callers must test the result
      // before use.
      if (result.SetEmptyArrayValue(managedValueType, 1).Failed)
      {
        return null;
      }
      return result;
    }
    #endregion
  }
}
