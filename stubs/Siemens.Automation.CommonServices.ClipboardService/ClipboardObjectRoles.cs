// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService enum ClipboardObjectRoles, the
// roles an object on the clipboard plays (the copied original, the selection, objects it depends on ...); several can
// be combined.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    [System.Flags]
    public enum ClipboardObjectRoles
    {
        None = 0,
        Original = 1,
        Selected = 2,
        Dependent = 4,
        Extended = 8,
        ExternalFormat = 16,
        Link = 32,
        Navigator = 64,
        SignalTags = 128,
        Source = 256,
        Standard = 512,
        ViewSpecificParent = 1024,
    }
}
