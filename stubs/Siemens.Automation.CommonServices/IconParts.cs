// Stands in for the host framework's Siemens.Automation.CommonServices enum IconParts: the parts an object's icon is
// built of (IIconService.GetIcon), as 073's master copy support names them.
namespace Siemens.Automation.CommonServices
{
    [System.Flags]
    public enum IconParts
    {
        /// <summary>The icon of a library element.</summary>
        Library = 1,

        /// <summary>The other overlays of the object's state.</summary>
        Other = 2,
    }
}
