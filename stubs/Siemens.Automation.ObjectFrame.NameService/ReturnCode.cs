// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.ReturnCode: how the name service judged a value.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public enum ReturnCode
    {
        Valid,
        Invalid,
        NotOK,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NotUnique = 3,
        Fail = 4,
    }
}
