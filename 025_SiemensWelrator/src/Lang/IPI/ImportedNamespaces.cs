// Files of the PLC-languages group (LangGroup) import these namespaces of the IPI (Siemens.Welrator.Lang.IPI),
// and no type they name from them is missing: they are declared empty so that the imports resolve.
// A namespace leaves this list when its first type is written.
namespace Siemens.Welrator.Lang.IPI.AldeDorResult { }
namespace Siemens.Welrator.Lang.IPI.Blobs { }
namespace Siemens.Welrator.Lang.IPI.Common.Operand { }
namespace Siemens.Welrator.Lang.IPI.DOLExternal.Types { }
namespace Siemens.Welrator.Lang.IPI.DOLInternal { }
namespace Siemens.Welrator.Lang.IPI.DOLInternal.Notifications { }
namespace Siemens.Welrator.Lang.IPI.DOLInternal.Services { }
namespace Siemens.Welrator.Lang.IPI.External.Utilities { }
namespace Siemens.Welrator.Lang.IPI.File.Names { }
namespace Siemens.Welrator.Lang.IPI.IECPLInternal { }
namespace Siemens.Welrator.Lang.IPI.Interfaces { }
namespace Siemens.Welrator.Lang.IPI.Interfaces.MemberStructureData { }
namespace Siemens.Welrator.Lang.IPI.Internal { }
namespace Siemens.Welrator.Lang.IPI.Language { }
namespace Siemens.Welrator.Lang.IPI.Multiplex { }
namespace Siemens.Welrator.Lang.IPI.Step7 { }
namespace Siemens.Welrator.Lang.IPI.Target.OL.IPI { }
namespace Siemens.Welrator.Lang.IPI.Types { }
namespace Siemens.Welrator.Lang.IPI.UserType { }
namespace Siemens.Welrator.Lang.IPI.Utilities.IpiModelView { }
namespace Siemens.Welrator.Lang.IPI.Utilities.Multiplex { }
