// Files of the PLC-languages group (LangGroup) import these namespaces of the documents (Siemens.Welrator.Lang.Documents),
// and no type they name from them is missing: they are declared empty so that the imports resolve.
// A namespace leaves this list when its first type is written.
namespace Siemens.Welrator.Lang.Documents.CrossReference { }
namespace Siemens.Welrator.Lang.Documents.DOLExternal.DataBags { }
namespace Siemens.Welrator.Lang.Documents.DOLExternal.DocumentService.Handles { }
namespace Siemens.Welrator.Lang.Documents.DOLExternal.Unit { }
namespace Siemens.Welrator.Lang.Documents.DOLExternal.User { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.DataBags { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.DbeImport { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentHandling.Queries { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.Projects { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.OpenDefaultEditor { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.TransactionHandles { }
namespace Siemens.Welrator.Lang.Documents.DOLInternal.Transactions { }
namespace Siemens.Welrator.Lang.Documents.DocumentRecognition { }
namespace Siemens.Welrator.Lang.Documents.DocumentService { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.Core.Internal.DocumentModel { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.DOLExternal.Exceptions { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.DOLExternal.Members { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.DOLInterfaces { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.DOLInternal { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.Internal { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.Internal.Common.DOLExternal { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.Internal.DOLExternal { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.Public { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.TIA { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.TIA.Int { }
namespace Siemens.Welrator.Lang.Documents.DocumentService.TIA.Internal { }
namespace Siemens.Welrator.Lang.Documents.DynamicDocuments { }
namespace Siemens.Welrator.Lang.Documents.FileSystemAccess { }
namespace Siemens.Welrator.Lang.Documents.Interfaces { }
namespace Siemens.Welrator.Lang.Documents.Plugin.NortaVel_Multiuser.InterfaceService { }
namespace Siemens.Welrator.Lang.Documents.Plugin.NortaVel_Multiuser.Service { }
namespace Siemens.Welrator.Lang.Documents.Properties { }
namespace Siemens.Welrator.Lang.Documents.SiCC { }
namespace Siemens.Welrator.Lang.Documents.Symbols.Internal { }
