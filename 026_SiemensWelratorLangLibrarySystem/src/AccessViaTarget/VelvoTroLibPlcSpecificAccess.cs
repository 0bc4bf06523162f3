/*
 * Adds PLC-specific queries to version management. Version ids can be resolved from a type name
 * with a version, from a type id or version id, or from a block class and number. Callers can also
 * check MDD support for a version id, pick one part from several candidates, and determine the OB
 * library number. It also builds the instruction tree for a programming language.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  interface VelvoTroLibPlcSpecificAccess : VelvoTroLibVersionManagement
  {
    PlcLibElementVersionId LookupByTypeName(LookupContext context, string typeName, LibElementVersion version);
    PlcLibElementVersionId GetCurrentVersionId(PlcLibElementTypeId typeId);
    PlcLibElementVersionId GetCurrentVersionId(PlcLibElementVersionId typeId);
    PlcLibElementVersionId GetTypeGuidByBlockTypeAndNumber(BlockClass bt, int number, bool conflictFreeSfx);
    bool IsSupportedByMDD(PlcLibElementVersionId versionId);
    IIECPLObject SelectPart(List<IIECPLObject> libElements, LookupByClassicHeader criteria);
    /// <summary>
    /// The OB type is returned through the out parameter rather than as a return value.
    /// </summary>
    void DeterminateObLibraryNumber(LookupOrganizationBlock criteria, out IOBType obType);
    /// <summary>
    /// By default the mnemonic is default(Mnemonic) and the filter is LibTreeSection.All, 0x1F.
    /// That value combines Basic, Extended, Technology, Communication and Optional, so an
    /// unfiltered tree includes every section.
    /// </summary>
    VelvoTroLibInstructionTree CreateInstructionTree(ProgrammingLanguage language, Automation.DomainModel.Mnemonic mnemonic = default(Automation.DomainModel.Mnemonic), LibTreeSection sectionFilter = LibTreeSection.All);
  }
}
