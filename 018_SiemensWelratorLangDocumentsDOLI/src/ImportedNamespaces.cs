// The files of this part import these namespaces of the framework, but use nothing from them here: they
// are declared empty so that the imports resolve.
namespace Siemens.Automation.DomainServices.DataObjectModels { }
