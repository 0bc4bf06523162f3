// Stands in for the host framework's Siemens.Automation.IdentificationAppl.Internal class UnitIdentificationViewModel, as the PLC languages name it (the view model of a unit's identification).
namespace Siemens.Automation.IdentificationAppl.Internal
{
    public class UnitIdentificationViewModel
    {
    }
}
