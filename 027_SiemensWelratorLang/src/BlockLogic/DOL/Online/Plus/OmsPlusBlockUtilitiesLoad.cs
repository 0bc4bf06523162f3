using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Siemens.Welrator.PlcLanguages.OsInternal.ObjectModel;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.Compiler.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
  internal static class OmsPlusBlockUtilitiesLoad
  {
    private const uint OperatingStateAid = 3486u;
    private const uint PlcInterfaceRid = 52u;
    private const uint ExecStateAid = 2237u;
    internal const uint CultureAid = 4271u;
    private const uint TechObjectsId = 56u;
    private const uint CulturePlLibAid = 8249u;
    internal const uint EsConsistentAid = 3635u;
    internal const uint PdConfigurationRid = 3u;
    private const uint SdCardVolumeRid = 51u;
    private const uint FlashMemoryCardRid = 49u;
    private const uint VolumeIdentificationAid = 3753u;

    /// <summary>
    /// Gets the operating state of the specified client session with the proxy object root
    /// </summary>
    /// <param name="clientSession">The client session</param>
    /// <returns>The operating state</returns>
    public static int GetOperatingState(ClientSession clientSession)
    {
      // A removed session or one without a proxy root cannot be queried remotely; -1 reports that
      // no state is available.
      if (   (clientSession == null) 
          || (clientSession.ObjectState == ObjectStateType.Removed)
          || (clientSession.ProxyObjectRoot == null))
      {
        return -1;
      }

      int cacheHint = -1;
      OmspErrorHandling errorHandling = new OmspErrorHandling();
      Value pValue = new Value();
      Aid operatingState = new Aid(OperatingStateAid);
      Error error;
      // The operating state is a member of the execution state structure on the PLC interface
      // object, so the structure is read first and the member is then selected from it by its AID.
      error = clientSession.GetVariableRemote(new Rid(PlcInterfaceRid), new Aid(ExecStateAid), ref pValue, ref cacheHint);
      if (error.Failed)
      {
        pValue.Dispose();
        errorHandling.ShowError(error, null);
        return -1;
      }
      uint[] aids = new uint[1];
      aids[0] = operatingState.AID;
      // The same Value instance is both the source and the target, so after this call pValue holds
      // only the operating state member.
      error = pValue.GetValue(aids, ref pValue);
      if (error.Failed)
      {
        pValue.Dispose();
        errorHandling.ShowError(error, null);
        return -1;
      }
      // The state is returned unmapped; -1 is used for every failure, so callers cannot tell a
      // missing session from a failed read.
      int opState = new int();
      error = pValue.GetValue(ref opState);

      pValue.Dispose();
      if (error.Failed)
      {
        errorHandling.ShowError(error, null);
        return -1;
      }
      return opState;
    }

    /// <summary>
    /// Gets the culture of the specified PLC program container.
    /// </summary>
    /// <param name="plcProgramContainer">The PLC program container.</param>
    /// <returns></returns>
    public static UInt16 GetCulture(Automation.OMSPlus.Managed.Object plcProgramContainer)
    {
      UInt16 culture = 0;
      if (plcProgramContainer != null)
      {
        // GetAttributeValue throws when the attribute cannot be read, and the cast throws when the
        // stored type is not UInt16.
        culture = (UInt16) GetAttributeValue(plcProgramContainer, CultureAid);
      }
      return culture;
    }

    /// <summary>
    /// Gets the culture of the specified PLC program container.
    /// </summary>
    /// <param name="plcProgramContainer">The PLC program container.</param>
    /// <returns></returns>
    public static IEnumerable<CultureInfo> GetCultures(Automation.OMSPlus.Managed.Object plcProgramContainer)
    {
      List<CultureInfo> enumerable = new List<CultureInfo>();

      if (plcProgramContainer == null)
      {
        return enumerable;
      }
      
      Automation.OMSPlus.Managed.Object pDpZus = new Automation.OMSPlus.Managed.Object();
      if (plcProgramContainer.GetObjectFromID(TechObjectsId, ref pDpZus).Succeeded)
      {
        using (Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value())
        {
          if (pDpZus.GetVariable(new Aid(CulturePlLibAid), value).Succeeded)
          {            
            // Each element is one language id. Ids of 0 and ids that .NET cannot map to a culture
            // are skipped, so the list may be shorter than ElementCount or empty.
            for (uint i = 0; i < value.ElementCount; i++)
            {
              Siemens.Automation.OMSPlus.Managed.Value tmpValue = new Automation.OMSPlus.Managed.Value();
              UInt16 tmpCulture = 0;
              if (value.GetValue(i, ref tmpValue).Succeeded)
              {
                if (tmpValue.GetValue(ref tmpCulture).Succeeded)
                {
                  if (tmpCulture > 0) // culture "0" is 'invariant culture' (def. in LCID of MS) - the instance can't be created
                  {
                    try
                    {
                      enumerable.Add(new CultureInfo((Int32)tmpCulture));
                    }
                    catch (CultureNotFoundException)
                    {
                      tmpValue.Dispose();
                      continue;
                    }
                    
                  }
                }
              }
              tmpValue.Dispose();
            }
            // When the language list attribute exists, its result is returned even if empty, and
            // the single-culture fallback below is not used.
            return enumerable;
          }
        }
      }
      // for downward compatibility
      UInt16 culture = GetCulture(plcProgramContainer);
      if( culture > 0) // culture "0" is 'invariant culture' (def. in LCID of MS) - the instance can't be created
      {
        try
        {
          enumerable.Add(new CultureInfo((Int32)culture));
        }
        catch (CultureNotFoundException)
        {
          // return empty enumarble
          return new List<CultureInfo>();
        }
      }
      return enumerable;
    }

    /// <summary>
    /// Gets the type of the attribute.
    /// </summary>
    /// <param name="omsPlusObject">The oms plus object.</param>
    /// <param name="AID">The AID.</param>
    /// <returns></returns>
    public static int GetAttributeType(Automation.OMSPlus.Managed.Object omsPlusObject, uint AID)
    {
      if (omsPlusObject != null)
      {
        Siemens.Automation.OMSPlus.Managed.Value value = new Automation.OMSPlus.Managed.Value();
        Siemens.Automation.OMSPlus.Managed.Aid attributeID = new Aid(AID);
        if (omsPlusObject.GetVariable(attributeID, value).Failed)
        {
          value.Dispose();
          return -1;
        }
        else
        {
          int VT = (int) value.VT;
          value.Dispose();
          return VT;
        }
      }
      return -1;
    }

    /// <summary>
    /// Gets the valueVT_* of an given attribute of a MC object.
    /// </summary>
    /// <param name="attributeID">attribute AID</param>
    /// <exception cref="ArgumentException">Invalid attribute access</exception>
    /// <exception cref="BlockLogicException">variable type not supported.</exception>
    public static object GetAttributeValue(Automation.OMSPlus.Managed.Object omsPlusObject, uint attributeID)
    {
      object outValue = new object();
      OmspErrorHandling eh = new OmspErrorHandling();
      Siemens.Automation.OMSPlus.Managed.Value value = new Siemens.Automation.OMSPlus.Managed.Value();
      Siemens.Automation.OMSPlus.Managed.Aid attributeId = new Aid(attributeID);
      Siemens.Automation.OMSPlus.Managed.Error error;
      error = omsPlusObject.GetVariable(attributeId, value);
      if(error.Failed)
      {
        value.Dispose();
        throw new ArgumentException("Invalid argument <attributeID> for GetAttributeValue()");
      }
      // The value is read a second time inside GetAttributeType only to get its VT; the VT code
      // chooses which typed getter unpacks the value below.
      int metaType = GetAttributeType(omsPlusObject, attributeID);

      switch (metaType)
      {
        case 1:
          bool value1 = false;
          error = value.GetValue(ref value1);
          outValue = value1;
          break;
        case 2:
          Int8 value2 = new Int8();
          error = value.GetValue(ref value2);
          outValue = value2;
          break;
        case 3:
          UInt16 value3 = new UInt16();
          error = value.GetValue(ref value3);
          outValue = value3;
          break;
        case 4:
          UInt32 value4 = new UInt32();
          error = value.GetValue(ref value4);
          outValue = value4;
          break;
        case 5:
          System.UInt64 value5 = new ulong();
          error = value.GetValue(ref value5);
          outValue = value5;
          break;
        case 6:
          Automation.OMSPlus.Managed.Int8 value6 = new Int8();
          error = value.GetValue(ref value6);
          outValue = value6;
          break;
        case 7:
          System.Int16 value7 = new System.Int16();
          error = value.GetValue(ref value7);
          outValue = value7;
          break;
        case 8:
          System.Int32 value8 = new System.Int32();
          error = value.GetValue(ref value8);
          outValue = value8;
          break;
        case 9:
          System.Int64 value9 = new System.Int64();
          error = value.GetValue(ref value9);
          outValue = value9;
          break;
        case 11:
          Bitset16 bitset16 = new Bitset16();
          error = value.GetValue(ref bitset16);
          outValue = bitset16;
          break;
        case 12:
          Bitset32 bitset32 = new Bitset32();
          error = value.GetValue(ref bitset32);
          outValue = bitset32;
          break;
        case 13:
          Bitset64 bitset64 = new Bitset64();
          error = value.GetValue(ref bitset64);
          outValue = bitset64;
          break;
        case 14:
          float value14 = new float();
          error = value.GetValue(ref value14);
          outValue = value14;
          break;
        case 16:
          {
            Timestamp value16 = new Timestamp();
            error = value.GetValue(ref value16);
            outValue = value16;
          }
          break;
        case 17:
          {
            Timespan value17 = new Timespan();
            error = value.GetValue(ref value17);
            outValue = value17;
          }
          break;
        case 18:
          {
            // The Rid and Aid are seeded with the attribute id, and the read result replaces that
            // value.
            Rid value18 = new Rid(attributeID);
            error = value.GetValue(ref value18);
            outValue = value18;
          }
          break;
        case 19:
          {
            Aid value19 = new Aid(attributeID);
            error = value.GetValue(ref value19);
            outValue = value19;
          }
          break;
        case 20:
          byte[] value20 = new byte[0];
          error = value.GetValue(ref value20);
          outValue = value20;
          break;
        case 21:
          string value21 = "";
          error = value.GetValue(ref value21);
          outValue = value21;
          break;
        default:
          // Any VT code not listed here, including 10, 15 and -1, ends in this exception.
          value.Dispose();
          throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("Not supported attribute type. Incompatible PLC version, or AS Object Model?");
      }
      // A failed conversion is only reported; the default value from the matching case is still
      // returned.
      if (error.Failed)
      {
        eh.ShowError(error, null);
      }
      value.Dispose();
      return outValue;
    }

    /// <summary>
    /// Gets the serial number of PLC or memory card
    /// </summary>
    /// <param name="loadContext">The load context</param>
    /// <param name="target">The target</param>
    /// <returns>The serial number</returns>
    public static string GetSerialNumber(IPlusLoadContext loadContext, string target)
    {
      if (loadContext == null)
      {
        throw new ArgumentNullException("loadContext");
      }

      // A card reader slot means the load goes to a memory card in a local reader, so the serial
      // number comes from the reader service instead of from a PLC session.
      if ( loadContext.LoadConnection.CardReaderSlot != null )
      {
        return GetSerialNumberFromSdCard( loadContext);        
      }

      return OmsPlusBlockUtilitiesLoad.GetSerialNumberRemote(loadContext.LoadConnection.ClientSession, target);      
    }

    /// <summary>
    /// Gets the ES_Consistent of the PLC program container.
    /// </summary>
    /// <param name="plcProgramContainer">The PLC program container.</param>
    /// <returns></returns>
    public static bool GetESConsistent(Automation.OMSPlus.Managed.Object plcProgramContainer)
    {
      bool esConsistent = false;

      if (plcProgramContainer != null)
      {
        // Throws when the attribute cannot be read or is not stored as a bool.
        esConsistent = (bool) GetAttributeValue(plcProgramContainer, EsConsistentAid);
      }
      return esConsistent;
    }

    /// <summary>
    /// Gets the ES_Consistent of the PLC connected by the client session.
    /// </summary>
    /// <param name="clientSession">The client session.</param>
    /// <returns></returns>
    public static bool GetESConsistent(ClientSession clientSession)
    {
      if ((clientSession == null)
          || (clientSession.ObjectState == ObjectStateType.Removed)
          || (clientSession.ProxyObjectRoot == null))
      {
        return false;
      }

      int cacheHint = -1;
      Automation.OMSPlus.Managed.Error error;
      Automation.OMSPlus.Managed.Value pValue = new Automation.OMSPlus.Managed.Value();
      Rid pdRID = new Rid(PdConfigurationRid);
      Aid esConistentAid = new Aid(EsConsistentAid);
      // Reads the consistency flag from the PD configuration object on the PLC. Any failure gives
      // false, which callers cannot tell apart from a PLC that reports inconsistent.
      error = clientSession.GetVariableRemote(pdRID, esConistentAid, ref pValue, ref cacheHint);
      bool esConsistent = false;

      if (error.Succeeded)
      {
        error = pValue.GetValue(ref esConsistent);
        if (error.Failed)
        {
          pValue.Dispose();
          return false;
        }
      }

      pValue.Dispose();
      return esConsistent;
    }

    /// <summary>
    /// Gets the serial number of PLC
    /// </summary>
    /// <param name="clientSession">The client session</param>
    /// <param name="target">The target</param>
    /// <returns>The serial number</returns>
    public static string GetSerialNumberRemote(ClientSession clientSession, string target)
    {
      if ((clientSession == null)
          || (clientSession.ObjectState == ObjectStateType.Removed)
          || (clientSession.ProxyObjectRoot == null))
      {
        return "";
      }

      // Starts as a 60-byte buffer; the read replaces it, so its length afterwards depends on what
      // the PLC returned.
      byte[] value = new byte[60];
      Automation.OMSPlus.Managed.Value pValue = new Automation.OMSPlus.Managed.Value();
      int cacheHint = -1;
      Automation.OMSPlus.Managed.Error error;

      // Only the exact string "SD" selects the SD card volume; every other value, including null,
      // reads the flash memory card volume.
      if( target == "SD")
      {
        error = clientSession.GetVariableRemote(new Rid(SdCardVolumeRid), new Aid(VolumeIdentificationAid), ref pValue, ref cacheHint);
        if (error.Succeeded)
        {
          error = pValue.GetValue(ref value);
        }
      }
      else
      {
        error = clientSession.GetVariableRemote(new Rid(FlashMemoryCardRid), new Aid(VolumeIdentificationAid), ref pValue, ref cacheHint);
        if (error.Succeeded)
        {
          error = pValue.GetValue(ref value);
        }
      }

      if (error.Failed)
      {
        pValue.Dispose();
        return "";
      }
      string serial;

      //It is necessary to check the size of value, because this method is used also for Download to PLC and the AS Object model
      //is newer than 182 sp5. In this case the value is empty.
      if(value.Length < 44)
      {
        // Sixteen zeros take the place of a serial number when the identification is shorter than
        // 44 bytes.
        serial = "0000000000000000";
      }
      else
      {
        // Bytes 28 to 43 of the volume identification hold the 16-character ASCII serial number;
        // the length check above guarantees offset 28 plus 16 bytes stays inside the buffer.
        serial = Encoding.ASCII.GetString(value, 28, 16);
      }
      pValue.Dispose();
      return serial;
    }

    /// <summary>
    /// Gets part of the TypeInfo property of omspBlock. Analyzes the PCode of PLC_FILE_NAME
    /// </summary>
    /// <param name="omspBlock">The omspBlock</param>
    /// <param name="compilerDescriptionService">The Compiler Description database object</param>
    /// <param name="subType">If block has a subType, this will return this as a string, else empty string</param>
    /// <returns>true, if the getting the subType is successfull</returns>
    public static bool GetBrowsableType(OmspBlock omspBlock, ICompilerDescriptionService compilerDescriptionService, out string subType, out DataBlockTechnology technology)
    {
      // Not used by the decoding below.
      Encoding encode = Encoding.UTF8;

      bool azParamFound = false;

      technology = DataBlockTechnology.DATA_BST_NORMAL;
      subType = string.Empty;

      // check if there is a subtype info in the code block
      if (omspBlock.Type == BlockClass.BLOCK_CLASS_OB
        || omspBlock.Type == BlockClass.BLOCK_CLASS_FB
        || omspBlock.Type == BlockClass.BLOCK_CLASS_FC
        || omspBlock.Type == BlockClass.BLOCK_CLASS_IECDB)
      {
        // TypeInfo is a chain of "parameter with type string __" or "value with type string __";
        // "value" indicates, that the type of parameter is type PARAMINFO which contains a length of 2, the block type class as UINT16
        // and the blocked subtype as int16
        // If "value" ist given, create a block subtype suffix.

        UInt16 typeInfoId      = 0;
        UInt16 typeInfoIdIndex = 0;
        Int16 subTypeId        = 0;

        if (omspBlock.TypeInfo.Length == 0)
        {
          return false;
        }

        do
        {
          // Two bytes are needed to read the item id at this index.
          if (typeInfoIdIndex + 2 > omspBlock.TypeInfo.Length)
          {
            return false;
          }

          // typeInfoId defines the meaning of the type info items
          // 1 means, the attribute is the block subType tag (block technology)
          typeInfoId = System.BitConverter.ToUInt16(omspBlock.TypeInfo, typeInfoIdIndex);

          // Id 1 marks the block subtype record; the search ends here and the record is decoded
          // below.
          if (typeInfoId == 1)   // go on with block technology
          {
            azParamFound = true;
            break;
          }

          // The length field follows the id, so 4 bytes must be available before reading it.
          if (typeInfoIdIndex + 4 > omspBlock.TypeInfo.Length)
          {
            return false;
          }

          UInt16 typeInfoLength = System.BitConverter.ToUInt16(omspBlock.TypeInfo, typeInfoIdIndex + 2);
          // A zero length would make the loop spin forever on the same item, and a length reaching
          // the end of the buffer leaves no room for a following item, so both end the search as
          // not found.
          if (typeInfoLength == 0 || typeInfoIdIndex + typeInfoLength >= omspBlock.TypeInfo.Length)
          {
            return false;
          }
         
          // add length of type info to index. required to jump to next type info
          typeInfoIdIndex += typeInfoLength;
        } while (typeInfoIdIndex < omspBlock.TypeInfo.Length);
        
        if (azParamFound == false || omspBlock.TypeInfo.Length < typeInfoIdIndex + 8)
        {
          return false;
        }

        // The subtype record is read at offsets from the start of the found record: 2 is its length,
        // 4 the technology as UINT16, 6 the subtype as INT16. The length check above requires at
        // least 8 bytes from the start of the record.
        technology       = (DataBlockTechnology)(System.BitConverter.ToUInt16(omspBlock.TypeInfo, typeInfoIdIndex + 4));
        subTypeId        = System.BitConverter.ToInt16(omspBlock.TypeInfo, typeInfoIdIndex + 6);
        typeInfoIdIndex  = System.BitConverter.ToUInt16(omspBlock.TypeInfo, typeInfoIdIndex + 2);

        // transform numerical subType id into naming form from compiler description:
        subType = compilerDescriptionService.GetSubtypeString(omspBlock.Type, subTypeId);
      }
      else
      {
        // DB: no subType. Compiler has not written a value; block technology not
        // available (ORG_NORMAL) -> DATA_BST_NORMAL
        return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the compatibilityVersion from the pcode. If reading from SD card, the compatibility version could be of type "3"
    /// Example for compatibilitVersion of a V4_11 firmware  
    /// 01 00 24 00 03 00 08 00 04 0B 00 00
    /// 
    /// Example for compatibilitVersion of a V4_6 firmware  
    /// 01 00 24 00 03 00 08 00 04 06 00 00
    /// 
    /// Example for compatibilitVersion of a V3_2 firmware  
    /// 01 00 24 00 03 00 08 00 03 02 00 00
    /// 
    /// Example for compatibilitVersion of a V3_0 firmware  
    /// 01 00 22 00 03 00 08 00 03 00 00 00 
    /// 
    /// </summary>
    /// <param name="omspBlock">The omspBlock</param>
    /// <param name="compatibilityVersion">The Compatibility version</param>
    /// <returns>true, if getting the compatibility version is successfull</returns>
    public static bool GetCompatibilityVersionFromTypeInfo(OmspBlock omspBlock, out string compatibilityVersion)
    {
      compatibilityVersion = string.Empty;

      // check if there is a subtype info in the code block
      if (omspBlock.Type == BlockClass.BLOCK_CLASS_OB
        || omspBlock.Type == BlockClass.BLOCK_CLASS_FB
        || omspBlock.Type == BlockClass.BLOCK_CLASS_FC
        || omspBlock.Type == BlockClass.BLOCK_CLASS_IECDB
        || omspBlock.Type == BlockClass.BLOCK_CLASS_DB)
      {
        UInt16 typeInfoId      = 0;
        UInt16 typeInfoIdIndex = 0;

        // nbr of bytes required for compatibility version code ( =2+2+4*1)
        UInt16 azParamReleaseSize = 8;

        // nbr of bytes of a compatibilityVersion pcode (eg. V14 01 00 24 00 03 00 08 00 04 0E 00 00 )  
        UInt16 azParamVersionSize = 0;

        // An empty TypeInfo has no items to look through.
        if (omspBlock.TypeInfo.Length == 0)
        {
          return false;
        }

        do
        {
          // Each item needs at least 4 bytes (id and length) before either field can be read.
          if (typeInfoIdIndex + 4 > omspBlock.TypeInfo.Length)
          {
            break;
          }

          typeInfoId = System.BitConverter.ToUInt16(omspBlock.TypeInfo, typeInfoIdIndex);
          azParamVersionSize = System.BitConverter.ToUInt16(omspBlock.TypeInfo, typeInfoIdIndex + 2);

          // typeInfoId defines the meaning of the type info items
          // 3 with a size of 8 bytes means, that the attribute is the compatibility version
          if (typeInfoId == 3)
          {
            // Only an 8-byte record (id, length, four version bytes) is decoded, and it must lie
            // completely inside TypeInfo; any other length for id 3 ends the search without
            // failing.
            if (azParamVersionSize == azParamReleaseSize
              && typeInfoIdIndex + azParamVersionSize <= omspBlock.TypeInfo.Length)
            {
              // determine the length of byte code from offset 4. the offset 0 is the code stream header (so 01 00 is the id of the code stream chain)
              // the offset 2 is the length of this code stream: start on offset 4
              byte[] PLC_FILE_NAME = new byte[(int)azParamVersionSize];
              Array.Copy(omspBlock.TypeInfo, typeInfoIdIndex, PLC_FILE_NAME, 0, (int)azParamVersionSize);

              for (int i = 4; i < azParamVersionSize; i++)
              {
                compatibilityVersion = compatibilityVersion + Convert.ToString(PLC_FILE_NAME[i], 10) + ".";
              }

              compatibilityVersion = compatibilityVersion.TrimEnd('.');
              return true;
            }
            else
            {
              // param invalid but does not have to be handled as an exception (eg. css debug info)
              break;
            }
          }

          // A zero length would repeat the same item endlessly, and a length reaching past the
          // last byte leaves no further item to read.
          if (azParamVersionSize == 0 || typeInfoIdIndex + azParamVersionSize >= omspBlock.TypeInfo.Length)
          {
            break;
          }

          // next type info
          typeInfoIdIndex += azParamVersionSize;

        } while (typeInfoIdIndex < omspBlock.TypeInfo.Length);

        // param invalid but does not have to be handled as an exception

      }
     
      // nothing found
      return false;
    }

    #region Private Methods

    /// <summary>
    /// Returns the serial number of the given PLC.
    /// </summary>
    /// <param name="plusloadContext">PlusLoadContext</param>
    /// <returns>string Serial Number</returns>
    private static string GetSerialNumberFromSdCard(IPlusLoadContext plusloadContext)
    {
      if (plusloadContext == null)
      {
        throw new ArgumentNullException("plusloadContext");
      }

      // The card reader service is loaded by its name from the working context of this load.
      ICardReaderService cardReaderService = WorkingContextExtensionFacade.Instance.LoadDlc<ICardReaderService>(plusloadContext.WorkingContext, "Siemens.Automation.DomainServices.CardReaderService");

      string returnString = string.Empty;

      ICardReaderSlotInfo cardReaderSlotInfo = cardReaderService.GetSlotInfo(plusloadContext.LoadConnection.CardReaderSlot);
        
      if (!string.IsNullOrEmpty(cardReaderSlotInfo.SerialNumber))
      {
        returnString = cardReaderSlotInfo.SerialNumber;
        // The serial number is padded with spaces to at least 16 characters, the same width the
        // remote read returns; an empty serial number stays empty.
        returnString = returnString.PadRight(16);
      }

      return returnString;
    }

    #endregion

    /// <summary>
    /// The relation under which an event handler (an OB) links its software event. The value is the stand-in
    /// controller's (no file gives the device's): an id no other attribute or object of the stand-in and the loader
    /// holds (the hardware events' relation, which the upload reads beside it, is 2050).
    /// </summary>
    private const uint SwEventRelationAid = 9121u;

    /// <summary>
    /// The relations under which an event handler of the class links its software event, in the order GetAsSwEvent tries
    /// them: the stand-in controller's event handler classes all keep the one software event relation.
    /// </summary>
    public static uint[] GetRelationIDs(uint classRid)
    {
      return new uint[] { SwEventRelationAid };
    }

    /// <summary>
    /// The software event the event handler object links under the first of the relations that holds a link (its
    /// first linked object, found below the session's proxy root). Where no relation links an object the proxy root
    /// holds, the event stays null and the last error is returned (success for no relations); the caller then takes
    /// the event's rids from the incomplete links.
    /// </summary>
    public static Error GetAsSwEvent(ClientSession session, Automation.OMSPlus.Managed.Object eventHandler, uint[] relationIds, ref Automation.OMSPlus.Managed.Object swEvent)
    {
      Error error = new Error();
      foreach (uint relationId in relationIds)
      {
        using (Value linkValue = new Value())
        {
          error = eventHandler.GetLink(new Aid(relationId), linkValue);
          if (error.Failed || linkValue.ElementCount == 0U)
          {
            continue;
          }

          Value elementValue = null;
          error = linkValue.GetValue(0U, ref elementValue);
          using (elementValue)
          {
            Rid rid = new Rid();
            if (error.Succeeded)
            {
              error = elementValue.GetValue(ref rid);
            }
            if (error.Succeeded)
            {
              error = session.ProxyObjectRoot.GetObjectFromID(rid.RID, ref swEvent);
            }
          }
          if (error.Succeeded)
          {
            return error;
          }
          swEvent = null;
        }
      }
      return error;
    }
  }
}
