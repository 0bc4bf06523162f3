/*
 * Gathers the services used for one PLC's library access. These are the PLC info, a block lookup
 * on the target, meta data, PLC-specific access and data access. It also holds the library,
 * content, version and MDD services and the library PLC family name.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget
{
  interface VelvoTroLibServiceProvider
  {
    VELVOTROInfo PLC { get; }
    IBlockLookup TargetLookup { get; }
    VelvoTroLibMetaInternal Meta { get; }
    VelvoTroLibPlcSpecificAccess PlcSpecific { get; }
    VelvoTroLibDataAccess DataAccess { get; }
    VELVOTROLibraryServiceInternal LibService { get; }
    ILibraryContentService ContentService { get; }
    ILibraryVersionServiceInternal VersionService { get; }
    IMDDService MDD { get; }
    string LibraryPLCFamily { get; }
  }
}
