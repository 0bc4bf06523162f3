/*
 * Declares a public class with no members, only its implicit parameterless constructor.
 */
namespace Siemens.Welrator.SystemDiagnosis.Basics
{
    public class CompositeName
    {
    }
}
