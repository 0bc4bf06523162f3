// The generated and written files of this part import these namespaces of the framework and of other
// parts, but use nothing from them here: they are declared empty so that the imports resolve.
namespace Siemens.Automation.API { }
namespace Siemens.Automation.Base { }
namespace Siemens.Automation.Base.Utilities { }
namespace Siemens.Automation.CommonServices.ObjectFrame { }
namespace Siemens.Automation.CommonUtil.Utilities { }
namespace Siemens.Automation.DomainServices.Entity.Meta.IO.Attributes { }
namespace Siemens.Automation.DomainServices.Entity.Meta.IO.References { }
namespace Siemens.Automation.DomainServices.Entity.Meta.LinqPrimitiveTypes { }
namespace Siemens.Automation.DomainServices.Interfaces { }
namespace Siemens.Automation.ObjectFrame.Adapter { }
namespace Siemens.Automation.ObjectFrame.Annotations { }
namespace Siemens.Automation.ObjectFrame.Collections { }
namespace Siemens.Automation.ObjectFrame.Core { }
namespace Siemens.Automation.ObjectFrame.Journals { }
namespace Siemens.Automation.ObjectFrame.Markup { }
namespace Siemens.Automation.ObjectFrame.Notification { }
namespace Siemens.Automation.ObjectFrame.Probing { }
namespace Siemens.Automation.ObjectFrame.Reporting { }
namespace Siemens.Automation.ObjectFrame.Trail { }
namespace Siemens.Automation.ObjectFrame.Workbench { }
namespace Siemens.Automation.Tracer { }
namespace Siemens.Welrator.Lang.Model.ContentDefinition { }
namespace Siemens.Welrator.Lang.Model.InterfaceV2 { }
namespace Siemens.Welrator.Lang.Model.Ports { }
