/*
 * Lists the update situations an IHwcnUpdateLogic can say it handles. The numeric values are
 * explicit, so reordering the members does not change them.
 */
namespace Siemens.Welrator.Safety.Core
{
    internal enum HwcnUpdateMode
    {
        Copy = 0,
        Migration = 1,
        Upload = 2,
        SoftwareCompile = 3,
        HardwareCompile = 4,
    }
}
