/*
 * An attribute class with no members, so applying it records only its presence.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    public class PureAttribute : System.Attribute
    {
    }
}
