/*
 * Declares member helpers: overlay and elementary-type tests, and turning a section string into a
 * Section and then into a uint id.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
  internal interface IMemberExtensionWrapper
  {
    bool IsOverlay(ILine line);
    bool IsElementary(PlcLanguages.Public.BlockInterface.ITypeData typeData);
    BlockInterface.DOLExternal.Section TryParseSection(string section);
    uint MapSectionId(BlockInterface.DOLExternal.Section section);
  }
}
