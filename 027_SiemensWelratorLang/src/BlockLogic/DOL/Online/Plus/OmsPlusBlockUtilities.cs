using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
  /// <summary>
  /// Reads and writes attributes of the managed OMS+ objects of a download: time stamps, the ES consistency flag, the
  /// culture of the PLC program and its change counters (the attributes OmsPlusBlockUtilitiesLoad reads).
  /// </summary>
  internal static class OmsPlusBlockUtilities
  {
    /// <summary>The PLC's runtime program object, which holds the program change counters.</summary>
    private const uint RuntimeProgramRid = 56u;

    /// <summary>The engineering object of the PLC, which holds the engineering version (as the card reader download writes it).</summary>
    private const uint EsObjectRid = 1u;

    /// <summary>The engineering version: four bytes, major, minor, build and revision.</summary>
    private const uint EsVersionAid = 2459u;

    /// <summary>
    /// The configured type structure of a data block: its configured type's rid is element 1 and its structure time
    /// stamp element 6 (as the consistency check and the data block check read them from the PLC).
    /// </summary>
    private const uint DbConfiguredTypeAid = 2548u;

    /// <summary>The configured type structure of a data block that is no variant (as the match rule reads it from the PLC).</summary>
    private const uint DbConfiguredTypeNoVariantAid = 2550u;

    /// <summary>Whether the data block is a variant; a block without it counts as one (as the match rule reads it).</summary>
    private const uint DbIsVariantAid = 2527u;

    /// <summary>The range of numbers of data blocks the PLC creates itself: two 16-bit numbers, minimum and maximum (as the download's transformator writes it).</summary>
    private const uint DynSubrangesAid = 4543u;

    /// <summary>The PLC program folder (as the download strategies guard it).</summary>
    private const uint PlcProgramFolderRid = 3u;

    /// <summary>The last modified time stamp of the PLC program folder, in PLC time (the download writes its time there).</summary>
    private const uint PlcProgramLastModifiedAid = 2453u;

    /// <summary>
    /// The block class of an OMS+ class rid (the rids <see cref="Siemens.Welrator.PlcLanguages.Utilities.OmsPlusStaticUtilities"/>
    /// gives the block classes); unknown for a rid of no block class.
    /// </summary>
    public static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass GetClassRIDBlockType(uint classRid)
    {
      foreach (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockClass in Enum.GetValues(typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass)))
      {
        if (classRid != 0 && (Siemens.Welrator.PlcLanguages.Utilities.OmsPlusStaticUtilities.GetClassRIDFromBlockType(blockClass) == classRid ||
                              Siemens.Welrator.PlcLanguages.Utilities.OmsPlusStaticUtilities.GetBlockTypeObjectRID(blockClass) == classRid))
        {
          return blockClass;
        }
      }
      return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Unknown;
    }

    /// <summary>
    /// The time stamp attribute of the object in engineering time; the attribute must hold a time stamp.
    /// </summary>
    public static DateTime GetTimestampAttribute(Automation.OMSPlus.Managed.Object omsPlusObject, uint attributeId)
    {
      return DateTimeExtensions.ConvertPLCToESTime((ulong)((Timestamp)OmsPlusBlockUtilities2.GetAttributeValue(omsPlusObject, attributeId)).Int64Value);
    }

    /// <summary>
    /// The rid of the data block's configured type, read from the object as the match rule reads it from the PLC (in
    /// the structure of a variant or of a block that is none); rid 0 where it can't be read.
    /// </summary>
    public static Rid GetDBConfiguredTypeRid(Automation.OMSPlus.Managed.Object onlineBlock)
    {
      bool isVariant = true;
      using (Value variantValue = new Value())
      {
        Error error = onlineBlock.GetVariable(new Aid(DbIsVariantAid), variantValue);
        if (error.Succeeded && error.Code != ErrorCode.ATTRIBUTE_NOT_FOUND)
        {
          variantValue.GetValue(ref isVariant);
        }
      }

      Rid configuredType = new Rid();
      using (Value value = new Value())
      {
        uint[] path = { isVariant ? DbConfiguredTypeAid : DbConfiguredTypeNoVariantAid, 1u };
        if (onlineBlock.GetVariableSubrange(path, value).Failed || value.GetValue(ref configuredType).Failed)
        {
          return new Rid();
        }
      }
      return configuredType;
    }

    /// <summary>
    /// The structure time stamp of the data block's configured type, read from the object as the data block check
    /// reads it from the PLC; PLC time 0 where it can't be read.
    /// </summary>
    public static DateTime GetDBConfiguredTypeStructureModified(Automation.OMSPlus.Managed.Object onlineBlock)
    {
      ulong timestamp = 0;
      using (Value value = new Value())
      {
        if (onlineBlock.GetVariableSubrange(new uint[] { DbConfiguredTypeAid, 6u }, value).Failed || value.GetValue(ref timestamp).Failed)
        {
          timestamp = 0;
        }
      }
      return DateTimeExtensions.ConvertPLCToESTime(timestamp);
    }

    /// <summary>
    /// Writes the ES consistency flag of the PLC connected by the client session (on its PD configuration object).
    /// </summary>
    public static Error SetESConsistent(ClientSession clientSession, bool consistent)
    {
      int cacheHint = -1;
      using (Value value = new Value(consistent))
      {
        return clientSession.SetVariableRemote(new Rid(OmsPlusBlockUtilitiesLoad.PdConfigurationRid), new Aid(OmsPlusBlockUtilitiesLoad.EsConsistentAid), value, 0, ref cacheHint);
      }
    }

    /// <summary>
    /// Writes the ES consistency flag of the PLC program container.
    /// </summary>
    public static Error SetESConsistent(ref GuardedObject plcProgramContainer, bool consistent)
    {
      using (Value value = new Value(consistent))
      {
        return plcProgramContainer.ObjectGuarded.SetVariable(new Aid(OmsPlusBlockUtilitiesLoad.EsConsistentAid), value);
      }
    }

    /// <summary>
    /// Writes the culture (language id) of the PLC program container.
    /// </summary>
    public static Error SetCulture(ref GuardedObject plcProgramContainer, ClientSession clientSession, ushort culture)
    {
      using (Value value = new Value(culture))
      {
        return plcProgramContainer.ObjectGuarded.SetVariable(new Aid(OmsPlusBlockUtilitiesLoad.CultureAid), value);
      }
    }

    /// <summary>
    /// Reads one change counter of the PLC's runtime program object (the counters the download writes there, see
    /// PlusDownloadPLCStrategy.SetChangeCounterInPlcProgramChangeObject) from the PLC. 0 where the session is gone or
    /// the read fails.
    /// </summary>
    public static ulong GetChangeCounterRemote(ClientSession clientSession, uint changeCounterAid)
    {
      if ((clientSession == null)
          || (clientSession.ObjectState == ObjectStateType.Removed)
          || (clientSession.ProxyObjectRoot == null))
      {
        return 0uL;
      }

      int cacheHint = -1;
      Value pValue = new Value();
      ulong changeCounter = 0uL;
      Error error = clientSession.GetVariableRemote(new Rid(RuntimeProgramRid), new Aid(changeCounterAid), ref pValue, ref cacheHint);
      if (error.Succeeded && pValue.GetValue(ref changeCounter).Failed)
      {
        changeCounter = 0uL;
      }
      pValue.Dispose();
      return changeCounter;
    }

    /// <summary>
    /// Reads the time of the last offline change of the PLC program from the PLC connected by the client session: the
    /// last modified time stamp of the PLC program folder (the download time the download strategies write there, see
    /// PlusDeltaDownloadStrategy.SetPlcProgramLastModified), in engineering time. The time stays as it is where the read
    /// fails.
    /// </summary>
    public static Error GetChangeOffline(ClientSession clientSession, ref DateTime changeTime)
    {
      int cacheHint = -1;
      Value pValue = new Value();
      try
      {
        ulong timestamp = 0uL;
        Error error = clientSession.GetVariableRemote(new Rid(PlcProgramFolderRid), new Aid(PlcProgramLastModifiedAid), ref pValue, ref cacheHint);
        if (error.Succeeded)
        {
          error = pValue.GetValue(ref timestamp);
        }
        if (error.Succeeded)
        {
          changeTime = DateTimeExtensions.ConvertPLCToESTime(timestamp);
        }
        return error;
      }
      finally
      {
        pValue.Dispose();
      }
    }

    /// <summary>
    /// Reads the engineering version from the PLC connected by the client session into the bytes of the version (as
    /// many as both hold).
    /// </summary>
    public static Error GetESVersion(ClientSession clientSession, ref byte[] version)
    {
      int cacheHint = -1;
      Value pValue = new Value();
      try
      {
        Error error = clientSession.GetVariableRemote(new Rid(EsObjectRid), new Aid(EsVersionAid), ref pValue, ref cacheHint);
        return error.Failed ? error : CopyVersionBytes(pValue, version);
      }
      finally
      {
        pValue.Dispose();
      }
    }

    /// <summary>
    /// Reads the engineering version from the engineering object (of a memory card) into the bytes of the version (as
    /// many as both hold).
    /// </summary>
    public static Error GetESVersion(GuardedObject esObject, ref byte[] version)
    {
      using (Value value = new Value())
      {
        Error error = esObject.ObjectGuarded.GetVariable(new Aid(EsVersionAid), value);
        return error.Failed ? error : CopyVersionBytes(value, version);
      }
    }

    private static Error CopyVersionBytes(Value versionValue, byte[] version)
    {
      for (uint i = 0; i < version.Length && i < versionValue.ElementCount; i++)
      {
        Value element = null;
        byte part = 0;
        Error error = versionValue.GetValue(i, ref element);
        if (error.Succeeded)
        {
          error = element.GetValue(ref part);
        }
        if (error.Failed)
        {
          return error;
        }
        version[i] = part;
      }
      return new Error();
    }

    /// <summary>
    /// Writes the range of numbers of the data blocks the PLC creates itself (the device's DBnumberDynRange) to the PLC
    /// program folder.
    /// </summary>
    public static Error SetDBnumberDynRange(ref GuardedObject plcProgramFolder, ClientSession clientSession, Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceEdit mddServiceEdit)
    {
      using (Value subranges = new Value())
      using (Value bound = new Value())
      {
        Error error = subranges.SetEmptyArrayValue(new Siemens.Automation.OMSPlus.Managed.ValueType(ScalarValueType.VE_UINT16, ArrayValueType.Array), 2u);
        if (error.Succeeded)
        {
          error = bound.SetValue((ushort)mddServiceEdit.DBnumberDynRange.MinValue);
        }
        if (error.Succeeded)
        {
          error = subranges.SetValue(0, bound);
        }
        if (error.Succeeded)
        {
          error = bound.SetValue((ushort)mddServiceEdit.DBnumberDynRange.MaxValue);
        }
        if (error.Succeeded)
        {
          error = subranges.SetValue(1, bound);
        }
        return error.Failed ? error : plcProgramFolder.ObjectGuarded.SetVariable(new Aid(DynSubrangesAid), subranges);
      }
    }

    /// <summary>
    /// Writes the change counter to the attribute of the proxy object.
    /// </summary>
    public static Error SetChangeCounterValueToProxyObject(ref GuardedObject proxyObject, ulong changeCounter, Aid changeCounterAid)
    {
      using (Value value = new Value(changeCounter))
      {
        return proxyObject.ObjectGuarded.SetVariable(changeCounterAid, value);
      }
    }

    /// <summary>
    /// Expando attributes that OmsPlusBlockUtilities2.GetIdentES writes as elements of their own name, with the type the
    /// blocks keep them in (the rest are kept as the text written).
    /// </summary>
    private static readonly Dictionary<string, Func<string, object>> s_IdentESExpandoElements = new Dictionary<string, Func<string, object>>
    {
      { "ProtectionVersionId", v => int.Parse(v) },
      { "ProtectionIV", v => v },
      { "ProtectionSalt", v => v },
      { "PasswordId", v => v },
      { "VerificationTag", v => v },
      { "WriteProtectionPassword", v => v },
      { "WriteProtectionSalt", v => v },
      { "WriteProtectionIV", v => v },
      { "WriteProtection", v => bool.Parse(v) },
      { "CompiledWithESVersion", v => v },
      { "RenumberBlockingIdents", v => v },
      { "RenameBlockingIdents", v => v },
      { "SymbolInformationRequested", v => int.Parse(v) },
      { "SymbolInformationPathRequested", v => int.Parse(v) },
      { "SyncCycleObApplCycle", v => float.Parse(v) },
      { "CodeVersion1", v => v },
      { "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback", v => v },
      { "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance", v => v },
      { "ReleaseCount", v => int.Parse(v) },
      { "KHP_BLOCK_MODEL_VERSION", v => v },
      { "DownloadHistory", v => v },
      { "BlockLanguageLevel", v => long.Parse(v) },
      { "TargetFamily", v => v },
      { "ESFunctionalityLevel", v => long.Parse(v) },
      { "ESLanguageLevel", v => long.Parse(v) },
      { "IsCurrentInterfaceViewTextual", v => bool.Parse(v) },
      { "ExternalSignature", v => v },
      { "Retentivity", v => v },
      { "OpnsCustomer", v => v },
      { "GraphBlockCreatedOrCompiledAfter_15_0", v => bool.Parse(v) },
    };

    /// <summary>
    /// Reads the IdentES blob (as OmsPlusBlockUtilities2.GetIdentES writes it) into the initializer, by attribute set
    /// and attribute name; what only the object itself can take (library type information, data bags, the IEC check
    /// flag, the OB's constant and interface type) comes back as custom initializers. The block name and path are the original part name and library path of
    /// a system library element (null for other blocks).
    /// </summary>
    public static void GetIdentESFromBuffer(byte[] identES, PEDictionary<System.Type, PEDictionary<string, object>> initializer,
      out string blockName, out string blockPath, out IEnumerable<ICustomObjectInitializer> customInitializers)
    {
      if (initializer == null)
      {
        throw new ArgumentNullException(nameof(initializer));
      }
      blockName = null;
      blockPath = null;
      var initializers = new List<ICustomObjectInitializer>();
      customInitializers = initializers;
      if (identES == null || identES.Length == 0)
      {
        return;
      }

      using (XmlReader reader = XmlReader.Create(new MemoryStream(identES), new XmlReaderSettings { IgnoreWhitespace = true }))
      {
        if (reader.MoveToContent() != XmlNodeType.Element || reader.Name != "IdentES" || reader.IsEmptyElement)
        {
          return;
        }
        reader.Read();
        while (!reader.EOF && reader.Depth > 0)
        {
          if (reader.NodeType != XmlNodeType.Element)
          {
            reader.Read();
            continue;
          }
          string name = reader.Name;
          switch (name)
          {
            case "CoreAuthor":
              SetInitializerValue(initializer, typeof(ICoreAttributes), "Author", reader.ReadElementContentAsString());
              break;
            case "CoreVersion":
              SetInitializerValue(initializer, typeof(ICoreAttributes), "Version", reader.ReadElementContentAsString());
              break;
            case "AutoNumber":
              SetInitializerValue(initializer, typeof(IGeneralBlockSourceData), "AutoNumber", bool.Parse(reader.ReadElementContentAsString()));
              break;
            case "OnlySymbolicAccess":
              SetInitializerValue(initializer, typeof(IGeneralBlockSourceData), "OnlySymbolicAccess", bool.Parse(reader.ReadElementContentAsString()));
              break;
            case "CompileTime":
              SetInitializerValue(initializer, typeof(IGeneralBlockResultData), "CompileTime", new DateTime(long.Parse(reader.ReadElementContentAsString()), DateTimeKind.Utc));
              break;
            case TimeStampDataIFRExtension.TimeStampDataIFRNodeName:
              SetInitializerValues(initializer, typeof(ITimestampData), TimeStampDataIFRExtension.GetAttributesInitializer(reader));
              reader.MoveToElement();
              reader.Skip();
              break;
            case ObjectOriginInfoIFRUtilities.ObjectOriginInfoDataIFRNodeName:
              SetInitializerValues(initializer, typeof(IObjectOriginInfoData), ObjectOriginInfoIFRUtilities.GetAttributesInitializer(reader));
              reader.MoveToElement();
              reader.Skip();
              break;
            case "DatablockType":
              ReadDatablockType(reader, initializer, ref blockPath);
              reader.Skip();
              break;
            case "IsSystemLibraryElement":
              SetInitializerValue(initializer, typeof(ICoreTypeObjectAttributes), "TypeObjectId", new Guid(reader.GetAttribute("TypeGuid")));
              SetInitializerValue(initializer, typeof(ICoreTypeObjectAttributes), "VersionId", new Guid(reader.GetAttribute("VersionGuid")));
              blockName = reader.GetAttribute("OriginalPartName");
              blockPath = reader.GetAttribute("libraryPath") ?? blockPath;
              if (blockName != null)
              {
                SetInitializerValue(initializer, typeof(IGeneralBlockSourceData), "OriginalPartName", blockName);
              }
              reader.Skip();
              break;
            case LibraryTypeHelper.s_IsUserLibraryElementTagName:
              {
                string libraryTypeInformation = reader.ReadOuterXml();
                initializers.Add(new IdentESObjectInitializer(coreObject =>
                {
                  using (XmlReader elementReader = XmlReader.Create(new StringReader(libraryTypeInformation)))
                  {
                    elementReader.MoveToContent();
                    LibraryTypeHelperFacade.Instance.ImportLibraryTypeInformation(elementReader, coreObject);
                  }
                }));
              }
              break;
            case "OB_Constant":
              {
                string constantName = reader.GetAttribute("Name");
                initializers.Add(new IdentESObjectInitializer(coreObject =>
                  InternalUtilities.GetLanguageService<IOBConstantManger>(IecplUtilities.GetIECPLObject(coreObject))?.CreateConstantTag(coreObject, constantName)));
                reader.Skip();
              }
              break;
            case "OBInterfaceType":
              {
                string obInterfaceType = reader.ReadElementContentAsString();
                initializers.Add(new IdentESObjectInitializer(coreObject =>
                  ((IPlusOBDataInternal)((IPlusCodeBlock)IecplUtilities.GetIECPLObject(coreObject)).OBData).SetOBInterfaceType(obInterfaceType)));
              }
              break;
            case "IsSystem":
              SetInitializerValue(initializer, typeof(IExpandoInformationData), BlockAttribute.IsSystem.AsString(), bool.Parse(reader.ReadElementContentAsString()));
              break;
            case "IecCheck":
              {
                bool iecCheck = bool.Parse(reader.ReadElementContentAsString());
                initializers.Add(new IdentESObjectInitializer(coreObject => CodeBlockDataAccess.FromCodeBlock(coreObject).ModelAccess.IecCheck = iecCheck));
              }
              break;
            case "HeaderData":
              foreach (string header in new[] { "Author", "Family", "Name", "Version" })
              {
                string value = reader.GetAttribute(header);
                if (value != null)
                {
                  SetInitializerValue(initializer, typeof(VelvoTroHeaderData), "Header" + header, value);
                }
              }
              reader.Skip();
              break;
            case "WriteProtectionData":
            case "ExternalAdditionalMAC":
              SetInitializerValue(initializer, typeof(IExpandoInformationData), name, new CoreBlob(ReadBinHex(reader)));
              break;
            case "AdditionalLoadableBinaryData":
              {
                string libraryConformance = reader.GetAttribute("LibraryConformance");
                if (libraryConformance != null)
                {
                  SetInitializerValue(initializer, typeof(IGeneralBlockResultData), "LibraryConformance", int.Parse(libraryConformance));
                }
                string loadMemoryLength = reader.GetAttribute("LoadMemoryLength");
                if (loadMemoryLength != null)
                {
                  SetInitializerValue(initializer, typeof(IGeneralBlockResultData), "LoadMemoryRequired", long.Parse(loadMemoryLength));
                }
                reader.Skip();
              }
              break;
            case "ExtensionDataBags":
              {
                string dataBags = reader.ReadOuterXml();
                using (XmlReader dataBagReader = XmlReader.Create(new StringReader(dataBags)))
                {
                  dataBagReader.MoveToContent();
                  initializers.Add(DataBagHostDeserializer.CreateInitializer(dataBagReader));
                }
              }
              break;
            default:
              if (s_IdentESExpandoElements.TryGetValue(name, out Func<string, object> parse))
              {
                SetInitializerValue(initializer, typeof(IExpandoInformationData), name, parse(reader.ReadElementContentAsString()));
              }
              else
              {
                reader.Skip();
              }
              break;
          }
        }
      }
    }

    /// <summary>
    /// Reads the IdentES blob without the custom initializers (see the overload that returns them).
    /// </summary>
    public static void GetIdentESFromBuffer(byte[] identES, PEDictionary<System.Type, PEDictionary<string, object>> initializer,
      out string blockName, out string blockPath)
    {
      GetIdentESFromBuffer(identES, initializer, out blockName, out blockPath, out IEnumerable<ICustomObjectInitializer> _);
    }

    /// <summary>
    /// The data block's kind and the block it is an instance of (its class, number and name), as the DatablockType
    /// element holds them; the library path of a system library type goes to the block path.
    /// </summary>
    private static void ReadDatablockType(XmlReader reader, PEDictionary<System.Type, PEDictionary<string, object>> initializer, ref string blockPath)
    {
      string type = reader.GetAttribute("type");
      if (type != null)
      {
        SetInitializerValue(initializer, typeof(IGeneralDataBlockSourceData), "Type", System.Enum.Parse(typeof(Siemens.Welrator.Lang.Model.Blocks.DatablockType), type));
      }
      string ofType = reader.GetAttribute("oftype");
      if (ofType != null)
      {
        SetInitializerValue(initializer, typeof(IGeneralDataBlockSourceData), "OfType", System.Enum.Parse(typeof(Siemens.Welrator.Lang.Model.Idents.BlockType), ofType));
      }
      string ofNumber = reader.GetAttribute("ofnumber");
      if (ofNumber != null)
      {
        SetInitializerValue(initializer, typeof(IGeneralDataBlockSourceData), "OfNumber", int.Parse(ofNumber));
      }
      string ofName = reader.GetAttribute("ofname");
      if (ofName != null)
      {
        SetInitializerValue(initializer, typeof(IGeneralDataBlockSourceData), "OfName", ofName);
      }
      blockPath = reader.GetAttribute("libraryPath") ?? blockPath;
    }

    private static byte[] ReadBinHex(XmlReader reader)
    {
      if (reader.IsEmptyElement)
      {
        reader.Read();
        return new byte[0];
      }
      var bytes = new MemoryStream();
      var buffer = new byte[256];
      int count;
      while ((count = reader.ReadElementContentAsBinHex(buffer, 0, buffer.Length)) > 0)
      {
        bytes.Write(buffer, 0, count);
      }
      return bytes.ToArray();
    }

    private static void SetInitializerValues(PEDictionary<System.Type, PEDictionary<string, object>> initializer, System.Type attributeSet, PEDictionary<string, object> values)
    {
      foreach (KeyValuePair<string, object> value in values)
      {
        SetInitializerValue(initializer, attributeSet, value.Key, value.Value);
      }
    }

    private static void SetInitializerValue(PEDictionary<System.Type, PEDictionary<string, object>> initializer, System.Type attributeSet, string attributeName, object value)
    {
      if (!initializer.TryGetValue(attributeSet, out PEDictionary<string, object> attributes))
      {
        attributes = new PEDictionary<string, object>();
        initializer.Add(attributeSet, attributes);
      }
      attributes[attributeName] = value;
    }

    /// <summary>
    /// Hands the new object to what an IdentES element needs done on the object itself.
    /// </summary>
    private sealed class IdentESObjectInitializer : ICustomObjectInitializer
    {
      private readonly Action<ICoreObject> m_Initialize;

      internal IdentESObjectInitializer(Action<ICoreObject> initialize)
      {
        m_Initialize = initialize;
      }

      public void Initialize(ICoreObject coreObject)
      {
        m_Initialize(coreObject);
      }
    }
  }
}
