// Stands in for the Syncfusion control library (no registry serves it): the type whose
// licence the library's controls check in the designer. Its licence provider holds no licence, so
// the check fails.
using System.ComponentModel;
using Syncfusion.Licensing;

namespace Syncfusion.Windows.Forms.Tools
{
    [LicenseProvider(typeof(FusionLicenseProvider))]
    public sealed class ToolsComp
    {
    }
}
