/*
 * Declares a factory that builds a concrete failsafe PLC migration for a source and a target CPU
 * with the given migration services.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PlcMigration;

namespace Siemens.Welrator.Safety.Core.PlcMigration
{
    internal interface IFailsafePlcMigrationBlFactory
    {
        IConcretePlcMigration CreateConcreteFailsafePlcMigration(
            ICoreObject sourceCpu,
            ICoreObject targetCpu,
            IFailsafePlcMigrationServices migrationServices);
    }
}
