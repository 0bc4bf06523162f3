/*
 * Checks whether a CPU object is the given test PLC by comparing cpu.Name with plc.ToPlcName()
 * using string Equals; a null cpu throws.
 */
namespace Siemens.Welrator.Safety.Utilities.Test {
    using System;

    using global::Siemens.Welrator.Safety.Common.TestFramework.TiaProject;
    using global::Siemens.Welrator.Safety.Interface.FOM;

    public static class TestProjectPlcExtensions {
        public static bool IsPlc(this TestProjectPlc plc, IFObject cpu) {
            if (cpu == null) {
                throw new ArgumentNullException(nameof(cpu));
            }
            return cpu.Name.Equals(plc.ToPlcName());
        }
    }
}
