/*
 * Declares the stages of one concrete failsafe PLC migration, from initialization through
 * finalization to closing.
 */
namespace Siemens.Welrator.Safety.Core.PlcMigration
{
    internal interface IConcretePlcMigration
    {
        void InitPlcMigration();
        void RunAfterCopyBlocksMigration();
        void RunFinalization();
        void Close();
    }
}
