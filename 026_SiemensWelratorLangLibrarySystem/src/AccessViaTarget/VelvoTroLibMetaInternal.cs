/*
 * Adds internal lookups to VelvoTroLibMeta: type info for a type name within a LookupContext, the
 * PlcInfoContainer in use, and the type name for an element version id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  interface VelvoTroLibMetaInternal : VelvoTroLibMeta
  {
    LcsResourceManager.TypeInfoContainer LookupTypeInfoByName(string typeName, LookupContext context);
    PlcInfoContainer PlcInfo { get; }
    string GetTypeName(PlcLibElementVersionId versionId);
  }
}
