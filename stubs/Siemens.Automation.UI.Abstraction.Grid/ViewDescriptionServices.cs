// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.ViewDescriptionServices: what a
// grid view allows.
namespace Siemens.Automation.UI.Abstraction.Grid
{
    [System.Flags]
    public enum ViewDescriptionServices
    {
        None = 0,
        Editable = 1,
        InPlaceActivation = 2,
        AttributesProvider = 4,
        CreatableDescription = 8
    }
}
