/*
 * Adds no members to IConnectionRulesInitialization; it is told apart only by its type.
 */
namespace Siemens.Welrator.Safety.Interface.Common.ConnectionRules
{
    internal interface IFailsafeConnectionRulesFBD : IConnectionRulesInitialization
    {
    }
}
