// Files of this part import these namespaces of the framework but use nothing from them here: they
// are declared empty so that the imports resolve.
namespace Siemens.Automation.DomainServices.Base { }
namespace Siemens.Automation.DomainServices.Basics.Notification { }
namespace Siemens.Automation.DomainServices.Interfaces.Reference { }
