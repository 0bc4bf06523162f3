// Stand-in for the host framework: Siemens.Automation.DomainModel class FailSafeOObjectAttributes, the bits of an
// object's IFailSafe.FailSafeAttributes the framework names. The parts use bit 2 (not compare relevant) and bit 4
// (used in the F-program) by value; OnlyFailSafeUsage, a block meant for fail-safe use only, takes the free bit 1.
namespace Siemens.Automation.DomainModel
{
    public static class FailSafeOObjectAttributes
    {
        public const int OnlyFailSafeUsage = 1;
    }
}
