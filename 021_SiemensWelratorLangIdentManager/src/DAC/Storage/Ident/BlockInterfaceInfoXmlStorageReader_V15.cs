/*
 * Rebuilds a BlockInterfaceInfo ident from XML using the same BIID attributes and BPI parameter
 * elements as BlockInterfaceInfoXmlStorageReader_V14. The difference is that each parameter type
 * may come from either of two encodings. LoadData passes the requirements' ImTypeStringSerializer
 * down through LoadTempBlockInterfaceInfoData and CreateBlockParameterInfo to LoadTypeData.
 * LoadTypeData uses an OST attribute when one is present and otherwise reads a TD child element.
 * Parameters get a null parent argument, and SetParentOfBlockParameters is called only after the
 * owning object exists.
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
  internal class BlockInterfaceInfoXmlStorageReader_V15 : IdentXmlStorageReader_V15
  {
    public static readonly BlockInterfaceInfoXmlStorageReader_V15 Instance = new BlockInterfaceInfoXmlStorageReader_V15();

    protected BlockInterfaceInfoXmlStorageReader_V15()
    {
    }

    public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
    {
      TempIdentData tempIdentData = this.LoadTempIdentData(requirements.XmlReader);
      // The serializer comes from requirements and is used only for parameters whose type is
      // stored in a TD child.
      DOL.IdentBl.BlockInterfaceInfo blockInterfaceInfo = new DOL.IdentBl.BlockInterfaceInfo(this.LoadTempBlockInterfaceInfoData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer));
      blockInterfaceInfo.SetParentOfBlockParameters();
      return (IIdent) blockInterfaceInfo;
    }

    private TempBlockInterfaceInfoData LoadTempBlockInterfaceInfoData(XmlReader reader, TempIdentData tempIdentData, IImTypeStringSerializer imTypeStringSerializer)
    {
      // Throws unless the base ident read left the reader on BIID, since the attribute reads below
      // apply to the current element only.
      if (reader.Name != "BIID")
        throw new IdentStorageManagerException("BlockInterfaceInfo: reader not on BlockInterfaceInfo element");
      DateTime parameterModified = this.ParseAttribute_DateTime(reader, "PM");
      DateTime structureModified = this.ParseAttribute_DateTime(reader, "SM");
      DateTime interfaceModified = this.ParseAttribute_DateTime(reader, "IM");
      int typeOperandRefId;
      if (!int.TryParse(reader["TORID"], out typeOperandRefId))
        throw new IdentStorageManagerException("BlockInterfaceInfo: Reference to the type ident not valid.");
      BlockClass blockType;
      if (!Enum.TryParse<BlockClass>(reader["BT"], out blockType))
        throw new IdentStorageManagerException("BlockInterfaceInfo: Type of block not valid.");
      long creationId;
      if (!long.TryParse(reader["CID"], out creationId))
        throw new IdentStorageManagerException("BlockInterfaceInfo: Creation ID of the block not valid.");
      List<IBlockParameterInfo> blockParameterInfo = this.CreateBlockParameterInfo(reader, imTypeStringSerializer);
      return new TempBlockInterfaceInfoData(blockParameterInfo, parameterModified, structureModified, interfaceModified, typeOperandRefId, blockType, creationId, tempIdentData);
    }

    private List<IBlockParameterInfo> CreateBlockParameterInfo(XmlReader reader, IImTypeStringSerializer imTypeStringSerializer)
    {
      List<IBlockParameterInfo> parameterInfoList = new List<IBlockParameterInfo>();
      reader.ReadToFollowing("BPIL");
      // Each pass reads one BPI element's attributes. LoadTypeData may then step the reader into
      // and past the TD child, and the next search continues from that point.
      while (reader.ReadToFollowing("BPI"))
      {
        string name = reader["N"];
        string genericName = reader["GN"];
        Section section;
        if (!Enum.TryParse<Section>(reader["S"], out section))
          throw new IdentStorageManagerException("BlockParameterInfo: section not valid.");
        ParameterArea area;
        // ParameterArea and InterfaceFlags are matched ignoring letter case, but Section is not.
        if (!Enum.TryParse<ParameterArea>(reader["A"], true, out area))
          throw new IdentStorageManagerException("BlockParameterInfo: ParameterArea not valid.");
        bool isRequired;
        if (!bool.TryParse(reader["R"], out isRequired))
          throw new IdentStorageManagerException("BlockParameterInfo: isRequired not valid.");
        InterfaceFlags interfaceFlags;
        if (!Enum.TryParse<InterfaceFlags>(reader["F"], true, out interfaceFlags))
          throw new IdentStorageManagerException("BlockParameterInfo: InterfaceFlags not valid.");
        string idPathText = reader["MID"];
        // An IdPath stored as an empty array comes back as null, because string.Join over no items
        // writes empty text.
        uint[] idPath = string.IsNullOrEmpty(idPathText) ? (uint[]) null : Array.ConvertAll<string, uint>(idPathText.Split(new char[1]
        {
          ','
        }), new Converter<string, uint>(uint.Parse));
        IImType type = this.LoadTypeData(reader, imTypeStringSerializer);
        parameterInfoList.Add((IBlockParameterInfo) new BlockParameterInfo(name, genericName, section, type, area, isRequired, interfaceFlags, idPath, (IBlockInterfaceInfoPrivate) null));
      }
      return parameterInfoList;
    }

    /// <summary>
    /// Chooses the type encoding for each parameter. With a non-empty OST attribute the reader
    /// stays on BPI. Otherwise it must read the TD child, whose TDF and T attributes form the
    /// ImTypeSerializerData that the serializer turns back into an IImType.
    /// </summary>
    private IImType LoadTypeData(XmlReader reader, IImTypeStringSerializer imTypeStringSerializer)
    {
      string operandSoftwareType = reader["OST"];
      if (!string.IsNullOrEmpty(operandSoftwareType))
        return ImTypeFactory.CreateImTypeFromOperandSoftwareType(OperandSoftwareTypeUtilities.DeserializeToOperandSoftwareType(operandSoftwareType));
      // Steps from the BPI start tag to the next node, which must be the TD element that
      // BlockInterfaceInfoXmlStorageWriter_V15 writes as BPI's only child.
      reader.Read();
      if (reader.Name != "TD")
        throw new IdentStorageManagerException("BlockParameter: reader not on TypeData element");
      ImTypeSerializerData data = new ImTypeSerializerData(reader["TDF"], reader["T"]);
      IImType type = imTypeStringSerializer.Deserialize(data);
      // Moves off the TD element so that the loop's next search for BPI starts after it.
      reader.Read();
      return type;
    }
  }
}
