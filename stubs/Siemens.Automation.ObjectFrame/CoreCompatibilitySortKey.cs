// Stands in for the host framework's object frame: the sort key of compatibility entries. The parts name
// it only in import aliases.
namespace Siemens.Automation.ObjectFrame
{
    public struct CoreCompatibilitySortKey
    {
    }
}
