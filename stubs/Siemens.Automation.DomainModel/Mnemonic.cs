// Stands in for the host framework's domain model: the mnemonic (language of operand names) of a
// program. The parts handle it only as a value.
namespace Siemens.Automation.DomainModel
{
    public enum Mnemonic
    {
    }
}
