/*
 * Holds the XML attribute and element names used by export and import, in three static classes of
 * string constants. Every value equals its identifier except LegacyAttributeNames.AOS_RID. XML
 * names compare case-sensitively, so each value has to be kept letter for letter.
 */
using System;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.ExportImportXmlConstants
{
  /// <summary>
  /// RelativeBitoffset, ElementBitsize and PaddedBitsize keep a lowercase o or s after Bit, so
  /// under case-sensitive matching a spelling such as RelativeBitOffset would not match.
  /// </summary>
  internal static class IpiAttributeNames
  {
    internal const string Id = "Id";
    internal const string VersionGuid = "VersionGuid";
    internal const string OriginalPartName = "OriginalPartName";
    internal const string LocalId = "LocalId";
    internal const string RelativeBitoffset = "RelativeBitoffset";
    internal const string ElementBitsize = "ElementBitsize";
    internal const string PaddedBitsize = "PaddedBitsize";
  }

  /// <summary>
  /// Element names for legacy DOL attributes without namespace prefix, used by OpAx and NortaVel
  /// </summary>
  internal static class LegacyAttributeNames
  {
    internal const string Accessibility = "Accessibility";
    internal const string CultureName = "CultureName";
    internal const string Datatype = "Datatype";
    internal const string Index = "Index";
    internal const string InternalID = "InternalID";
    internal const string Lid = "Lid";
    internal const string Name = "Name";
    internal const string OverlayMemberName = "OverlayMemberName";
    internal const string Remanence = "Remanence";
    internal const string Text = "Text";
    internal const string TypeRID = "TypeRID";
    /// <summary>
    /// The identifier ends in ID but the value ends in Id. Code must use the constant, not the
    /// identifier's spelling, since comparing AOS_RID with AOS_RId fails.
    /// </summary>
    internal const string AOS_RID = "AOS_RId";
    internal const string Unknown = "Unknown";
    internal const string NonRetain = "NonRetain";
    internal const string Path = "Path";
    internal const string Version = "Version";
    internal const string IsConstant = "IsConstant";
    internal const string IsBulkValue = "IsBulkValue";
    internal const string BulkValueType = "BulkValueType";
    internal const string ConstantName = "ConstantName";
    internal const string ConstIdentUID = "ConstIdentUID";
    internal const string ConstIdentRefID = "ConstIdentRefID";
    internal const string Value = "Value";
    internal const string ExternalTypeName = "ExternalTypeName";
    internal const string ExternalTypeNumber = "ExternalTypeNumber";
    internal const string SubPartIndex = "SubPartIndex";

  }

  /// <summary>
  /// Element names for legacy DOL elements, used by OpAx and NortaVel
  /// </summary>
  internal static class LegacyElementNames
  {
    internal const string Base = "Base";
    /// <summary>
    /// Comment and Comments, further down, differ only by the trailing s, as do StartValue and
    /// StartValues, so only exact comparison tells each pair apart.
    /// </summary>
    internal const string Comment = "Comment";
    internal const string DatablockSizes = "DatablockSizes";
    internal const string InitValue = "InitValue";
    internal const string Interface = "Interface";
    internal const string LStack = "LStack";
    internal const string Member = "Member";
    /// <summary>
    /// One PayLoad element name per value kind: bool, integer, real and string.
    /// </summary>
    internal const string PayLoadBool = "PayLoadBool";
    internal const string PayLoadInteger = "PayLoadInteger";
    internal const string PayLoadReal = "PayLoadReal";
    internal const string PayLoadString = "PayLoadString";
    internal const string Section = "Section";
    internal const string StartValue = "StartValue";
    internal const string StartValues = "StartValues";
    internal const string ArrayStartValues = "ArrayStartValues";
    internal const string StructureSizes = "StructureSizes";
    internal const string SystemTestInfo = "SystemTestInfo";
    internal const string OffsetInfo = "OffsetInfo";
    internal const string ArrayComments = "ArrayComments";

    internal const string Comments = "Comments";
  }
}
