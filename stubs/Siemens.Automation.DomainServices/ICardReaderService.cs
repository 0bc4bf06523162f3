// Stands in for the host framework's Siemens.Automation.DomainServices interface ICardReaderService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface ICardReaderService
    {
    }
}
