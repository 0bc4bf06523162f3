/*
 * Rebuilds a BlockInterfaceInfo ident from XML. The base class first reads the common ident data
 * and must leave the reader on a BIID element. That element's attributes supply three timestamps,
 * a type reference id, a block class and a creation id. Each BPI element found after BPIL then
 * becomes one parameter object. Parameters are built with a null parent argument, and
 * SetParentOfBlockParameters runs once the owning object exists. A missing or malformed attribute
 * ends the load with an IdentStorageManagerException, except in MID, where uint.Parse throws its
 * own exceptions.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class BlockInterfaceInfoXmlStorageReader_V14 : IdentXmlStorageReader_V14
  {
    /// <summary>
    /// Single shared reader. The protected constructor leaves this field and subclasses as the only
    /// ways to get an object.
    /// </summary>
    public static readonly BlockInterfaceInfoXmlStorageReader_V14 Instance = new BlockInterfaceInfoXmlStorageReader_V14();

    protected BlockInterfaceInfoXmlStorageReader_V14()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
      TempIdentData tempIdentData = this.LoadTempIdentData(requirements.XmlReader);
      DOL.IdentBl.BlockInterfaceInfo blockInterfaceInfo = new DOL.IdentBl.BlockInterfaceInfo(this.LoadTempBlockInterfaceInfoData(requirements.XmlReader, tempIdentData));
      // Each parameter was given a null IBlockInterfaceInfoPrivate argument because its owner did
      // not exist yet, so this call has to come after the owner is constructed.
      blockInterfaceInfo.SetParentOfBlockParameters();
      return (IIdent) blockInterfaceInfo;
    }

    private TempBlockInterfaceInfoData LoadTempBlockInterfaceInfoData(XmlReader reader, TempIdentData tempIdentData)
    {
      // reader[...] below reads attributes of the current node only, so the position has to be
      // checked before any of them are read.
      if (reader.Name != "BIID")
        throw new IdentStorageManagerException("BlockInterfaceInfo: reader not on BlockInterfaceInfo element");
      DateTime parameterModified = this.ParseAttribute_DateTime(reader, "PM");
      DateTime structureModified = this.ParseAttribute_DateTime(reader, "SM");
      DateTime interfaceModified = this.ParseAttribute_DateTime(reader, "IM");
      int typeOperandRefId;
      // A missing TORID yields null, which TryParse rejects, so a missing value and bad text both
      // throw here.
      if (!int.TryParse(reader["TORID"], out typeOperandRefId))
        throw new IdentStorageManagerException("BlockInterfaceInfo: Reference to the type ident not valid.");
      BlockClass blockType;
      if (!Enum.TryParse<BlockClass>(reader["BT"], out blockType))
        throw new IdentStorageManagerException("BlockInterfaceInfo: Type of block not valid.");
      long creationId;
      if (!long.TryParse(reader["CID"], out creationId))
        throw new IdentStorageManagerException("BlockInterfaceInfo: Creation ID of the block not valid.");
      List<IBlockParameterInfo> blockParameterInfo = this.CreateBlockParameterInfo(reader);
      return new TempBlockInterfaceInfoData(blockParameterInfo, parameterModified, structureModified, interfaceModified, typeOperandRefId, blockType, creationId, tempIdentData);
    }

    private List<IBlockParameterInfo> CreateBlockParameterInfo(XmlReader reader)
    {
      List<IBlockParameterInfo> parameterInfoList = new List<IBlockParameterInfo>();
      reader.ReadToFollowing("BPIL");
      // Each BPI element found in document order becomes one BlockParameterInfo, read while the
      // reader sits on that element.
      while (reader.ReadToFollowing("BPI"))
      {
        string name = reader["N"];
        string genericName = reader["GN"];
        Section section;
        // Section is matched with case, while A and F pass ignoreCase true. Enum.TryParse also
        // accepts numeric text, and it ORs together comma-separated names.
        if (!Enum.TryParse<Section>(reader["S"], out section))
          throw new IdentStorageManagerException("BlockParameterInfo: section not valid.");
        ParameterArea area;
        if (!Enum.TryParse<ParameterArea>(reader["A"], true, out area))
          throw new IdentStorageManagerException("BlockParameterInfo: ParameterArea not valid.");
        bool isRequired;
        // bool.TryParse accepts the True or False text that bool.ToString writes, in any letter
        // case.
        if (!bool.TryParse(reader["R"], out isRequired))
          throw new IdentStorageManagerException("BlockParameterInfo: isRequired not valid.");
        InterfaceFlags interfaceFlags;
        if (!Enum.TryParse<InterfaceFlags>(reader["F"], true, out interfaceFlags))
          throw new IdentStorageManagerException("BlockParameterInfo: InterfaceFlags not valid.");
        string idPathText = reader["MID"];
        // MID "3,1,4" becomes {3, 1, 4}, and a missing or empty MID gives null. A non-numeric
        // entry throws FormatException and an entry such as -1 throws OverflowException.
        uint[] idPath = string.IsNullOrEmpty(idPathText) ? (uint[]) null : Array.ConvertAll<string, uint>(idPathText.Split(new char[1]
        {
          ','
        }), new Converter<string, uint>(uint.Parse));
        // The parameter type is rebuilt solely from the OST attribute text.
        IImType type = ImTypeFactory.CreateImTypeFromOperandSoftwareType(OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(reader["OST"]));
        parameterInfoList.Add((IBlockParameterInfo) new BlockParameterInfo(name, genericName, section, type, area, isRequired, interfaceFlags, idPath, (IBlockInterfaceInfoPrivate) null));
      }
      return parameterInfoList;
    }
  }
}
