/*
 * Collects violation texts as strings and exposes them through one ViolationMessages string and a
 * HasViolations flag.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.VariableViolations
{
    interface IVariableViolations
    {
        void AddViolation(string violation);
        string ViolationMessages { get; }
        bool HasViolations { get; }
    }
}
