// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService.NameServiceResult.
namespace Siemens.Automation.ObjectFrame.NameService
{
    public struct NameServiceResult
    {
        public NameServiceResult(NameServiceReturn result, object value) { Return = result; Value = value; }
        public NameServiceReturnCode Return { get; }
        public object Value { get; }
    }
}
