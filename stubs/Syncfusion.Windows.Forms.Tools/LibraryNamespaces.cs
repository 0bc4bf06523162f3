// Stands in for the Syncfusion control library (no registry serves it): namespaces of the library
// that the part's files import but take no type from. Declared here so those imports resolve.
namespace Syncfusion.ComponentModel
{
}

namespace Syncfusion.Diagnostics
{
}
