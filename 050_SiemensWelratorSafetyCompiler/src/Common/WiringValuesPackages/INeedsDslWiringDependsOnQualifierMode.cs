/*
 * Declares a yes-or-no query that decides from cover criteria and a constraint string whether DSL
 * wiring is needed.
 */
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal interface INeedsDslWiringDependsOnQualifierMode
    {
        bool NeedsDslWiring(ICoverCriteria coverCriteria, string constraint);
    }
}
