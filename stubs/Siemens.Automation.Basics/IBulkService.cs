// Stands in for the host framework's Siemens.Automation.Basics interface IBulkService, as the PLC languages name it.
namespace Siemens.Automation.Basics
{
    public interface IBulkService
    {
        /// <summary>Whether a bulk operation (many changes reported as one) is going on.</summary>
        bool BulkOperationStarted { get; }

        void StartBulkOperation();

        void StopBulkOperation();
    }
}
