using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Represents one LAD/FBD network.
  /// Builder for parts and wires is the accessor <see cref="VELVOTROMigrationNet.NetBuilder"/>.
  /// </summary>
  public interface VELVOTROMigrationNet : IUIdProvider
  {
    /// <summary>
    /// In reading mode (LoadXMLdata): The RefID attribute of the 'Title' section contains the expected
    /// UID of the network in FLD itself.
    /// </summary>
    int CompileUnitRefId { get; }

    /// <summary>
    /// For creating PLC migration parts and wires.
    /// </summary>
    VELVOTROMigrationNetBuilder NetBuilder { get; }

    /// <summary>
    /// The compile unit language.
    /// </summary>
    ProgrammingLanguage Language { get; }

    /// <summary>
    /// Number of labels in the net.
    /// Note: Mostly only one label per net.
    /// </summary>
    int LabelCount { get; }

    /// <summary>
    /// The number of parts (max. Part.UId).
    /// </summary>
    int PartCount { get; }

    /// <summary>
    /// Iterate the nets parts.
    /// </summary>
    IEnumerable<VELVOTROMigrationPart> Parts { get; }

    /// <summary>
    /// Iterate the nets wires.
    /// </summary>
    IEnumerable<VELVOTROMigrationWire> Wires { get; }

    /// <summary>
    /// Iterate the nets labels.
    /// </summary>
    IEnumerable<VELVOTROMigrationLabel> Labels { get; }

    /// <summary>
    /// Iterate the nets references.
    /// </summary>
    IEnumerable<VELVOTROMigrationReference> References { get; }

    /// <summary>
    /// Init with the compile unit set with constructor.
    /// Only used from outside (Migration compile test).
    /// </summary>
    bool Init();

    /// <summary>
    /// Init with xml doc.
    /// Only used for testing outside the PLC migration workflow.
    /// The test must provide the initialization of the corresponding ResourceHandler...
    /// </summary>
    bool Init(XmlDocument xmlDoc);

    /// <summary>
    /// Write the net's xml to the compile unit.
    /// </summary>
    bool WriteXmlToCompileUnit();

    /// <summary>
    /// Return the net's xml document.
    /// </summary>
    XmlDocument GetXmlDocument();

    /// <summary>
    /// Delete the given part from the net.
    /// </summary>
    void Delete(VELVOTROMigrationPart part);

    /// <summary>
    /// Delete the given label from the net.
    /// </summary>
    void Delete(VELVOTROMigrationLabel label);

    /// <summary>
    /// Delete the given reference from the net.
    /// </summary>
    void Delete(VELVOTROMigrationReference reference);

    /// <summary>
    /// Delete the given wire from the net.
    /// </summary>
    void Delete(VELVOTROMigrationWire wire);

    /// <summary>
    /// Search for the reference of the given uid.
    /// </summary>
    VELVOTROMigrationReference GetReference(int uId);

    /// <summary>
    /// Search for the part of the given uid.
    /// </summary>
    VELVOTROMigrationPart GetPart(int uId);

    /// <summary>
    /// Update dependent information from a CallPart.
    /// </summary>
    void UpdateCalls(params int[] uids);

    /// <summary>
    /// Only for FLD sort algorithm: reorder the content of the net's xml model. Side effect: side effect: part.UId property (is "lost" after this call).
    /// </summary>
    /// <param name="leftBehindInputPartsOut">List of connections that are NOT 'Color == On' and which shall be connected to a COM.M redirect</param>
    /// <param name="leftBehindOutputPartsOut">List of connections that are NOT 'Color == On' and which are OUTPUT connections to be connected to a COM.M redirect</param>
    /// <returns>true: no error detected. false: internal error while sorting content.</returns>
    /// <remarks>Nets that are using Color are sorted at the final Z-Coordinate (negative)</remarks>
    bool SortNetContentInZIOrder(IList<VELVOTROMigrationPartConnection> leftBehindInputPartsOut, IList<VELVOTROMigrationPartConnection> leftBehindOutputPartsOut);
  }
}
