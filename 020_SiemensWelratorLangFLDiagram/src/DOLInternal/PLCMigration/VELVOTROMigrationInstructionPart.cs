using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration
{
  /// <summary>
  /// Migration part for a library instruction; EN and ENO handling is abstracted away, as opposed
  /// to the call part.
  /// </summary>
  public interface VELVOTROMigrationInstructionPart : VELVOTROMigrationPart
  {
    /// <summary>
    /// Instance data for instructions that need one.
    /// </summary>
    VELVOTROMigrationReference InstanceData { get; set; }
    IInstruction GenericInterface { get; set; }

    /// <summary>
    /// Converter: builds SplSwType from string.
    /// All error messages are logged directly to the feedback context.
    /// </summary>
    ISplSwType ParseOperandType(string typeAsString);

    /// <summary>
    /// Null for EN or ENO means that pin is not explicitly set.
    /// </summary>
    bool? EN { get; set; }
    bool? ENO { get; set; }

    /// <summary>
    /// Reference id of this part within the network.
    /// </summary>
    int RefId { get; set; }

    /// <summary>
    /// Perform an expand of integer parameterized parts.
    /// DisableENO and Template (String) Values must be set prior to the expand.
    /// </summary>
    void Expand();

    /// <summary>
    /// Return the parameter settings. Only valid after Expand().
    /// The first 2 infos correspond to ENO and EN.
    /// </summary>
    ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand();

    /// <summary>
    /// Return the cross reference location for this compile unit.
    /// </summary>
    CrossRefLocation GetExpectedXRefLocation();
  }
}
