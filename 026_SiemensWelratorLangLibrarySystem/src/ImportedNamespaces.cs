// Files of the PLC-languages group (LangGroup) import these namespaces of the libraries (Siemens.Welrator.Lang.Library),
// and no type they name from them is missing: they are declared empty so that the imports resolve.
// A namespace leaves this list when its first type is written.
namespace Siemens.Welrator.Lang.Library.BlockHandling { }
namespace Siemens.Welrator.Lang.Library.BlockHandling.VersionControl { }
namespace Siemens.Welrator.Lang.Library.DOLExternal { }
namespace Siemens.Welrator.Lang.Library.Internal { }
namespace Siemens.Welrator.Lang.Library.Libraries { }
namespace Siemens.Welrator.Lang.Library.LibraryModel { }
namespace Siemens.Welrator.Lang.Library.PRJ.Instructions { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Api { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.SystemFunctions { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LcsResources { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryServices { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Impl { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Interfaces.Model { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Internal { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Internal.PaletteEntryService { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Internal.Types { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Main { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Online { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Runtime { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.TIA { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Compatibility { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Internal { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.TIA.Runtime { }
namespace Siemens.Welrator.Lang.Library.SystemLibrary.Toolbox { }
namespace Siemens.Welrator.Lang.Library.USI.DOL { }
