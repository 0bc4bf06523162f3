// Stand-in for the host framework: Siemens.Automation.Basics.Licensing enum LicenseGrantModes, as the PLC languages name it:
// how the licence manager looks for a licence and tells about a missing one.
using System;

namespace Siemens.Automation.Basics.Licensing
{
    [Flags]
    public enum LicenseGrantModes
    {
        LocalLicense = 1 << 0,
        PreferNetwork = 1 << 1,
        Checkout = 1 << 2,
        ShowError = 1 << 3,
        LicenseDisplayError = 1 << 4,
        LicenseNecessarily = 1 << 5,
        RuntimeLicense = 1 << 6,
        SoftwareLicense = 1 << 7,
        GrantLicenseCheakMode = 1 << 8,
        CollectInCommonForBaselibrariesAndBasesoftware = 1 << 9
    }
}
