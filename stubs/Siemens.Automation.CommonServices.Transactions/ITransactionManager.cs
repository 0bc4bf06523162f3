// Stands in for the host framework's Siemens.Automation.CommonServices.Transactions interface ITransactionManager:
// the project persistence's transactions (whether one is running).
namespace Siemens.Automation.CommonServices.Transactions
{
    public interface ITransactionManager
    {
        bool IsTransactionActive { get; }
    }
}
