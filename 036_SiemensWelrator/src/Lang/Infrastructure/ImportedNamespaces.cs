// Files of the PLC-languages group (LangGroup) import these namespaces of the infrastructure (Siemens.Welrator.Lang.Infrastructure),
// and no type they name from them is missing: they are declared empty so that the imports resolve.
// A namespace leaves this list when its first type is written.
namespace Siemens.Welrator.Lang.Infrastructure.Basics.DataBinding { }
namespace Siemens.Welrator.Lang.Infrastructure.Basics.DataBinding.PropertyAdapter { }
namespace Siemens.Welrator.Lang.Infrastructure.Bootstrap { }
namespace Siemens.Welrator.Lang.Infrastructure.Commands { }
namespace Siemens.Welrator.Lang.Infrastructure.Commons { }
namespace Siemens.Welrator.Lang.Infrastructure.DI { }
namespace Siemens.Welrator.Lang.Infrastructure.DI.BlockHandling { }
namespace Siemens.Welrator.Lang.Infrastructure.DI.BlockInterface { }
namespace Siemens.Welrator.Lang.Infrastructure.DI.BlockInterface.Compile { }
namespace Siemens.Welrator.Lang.Infrastructure.DI.NamedValueTypes.Rename { }
namespace Siemens.Welrator.Lang.Infrastructure.DOL.Services.CompareService { }
namespace Siemens.Welrator.Lang.Infrastructure.DOLExternal.ProjectOptions { }
namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.LibraryConformance { }
namespace Siemens.Welrator.Lang.Infrastructure.DataBinding { }
namespace Siemens.Welrator.Lang.Infrastructure.Diagnostic { }
namespace Siemens.Welrator.Lang.Infrastructure.Diagnostic.Tia { }
namespace Siemens.Welrator.Lang.Infrastructure.Exceptions { }
namespace Siemens.Welrator.Lang.Infrastructure.Extensions { }
namespace Siemens.Welrator.Lang.Infrastructure.Immutable.Impl { }
namespace Siemens.Welrator.Lang.Infrastructure.Interface.UtilitiesExternal.DataType.Conversion { }
namespace Siemens.Welrator.Lang.Infrastructure.Interfaces { }
namespace Siemens.Welrator.Lang.Infrastructure.Interfacing.DotNet { }
namespace Siemens.Welrator.Lang.Infrastructure.Interfacing.DotNet.OsViewSupport { }
namespace Siemens.Welrator.Lang.Infrastructure.Internal { }
namespace Siemens.Welrator.Lang.Infrastructure.Internal.Services { }
namespace Siemens.Welrator.Lang.Infrastructure.Itf { }
namespace Siemens.Welrator.Lang.Infrastructure.Openness.Internal { }
namespace Siemens.Welrator.Lang.Infrastructure.Properties { }
namespace Siemens.Welrator.Lang.Infrastructure.Services.DLC { }
namespace Siemens.Welrator.Lang.Infrastructure.Util { }
