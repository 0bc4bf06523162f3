/*
 * Contract that answers, per member name, whether the member counts for calculation and may hold a
 * user value, and returns a nested checker for a child member when walking structured members.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IInterfaceMemberRelevancyChecker
    {
        bool IsCalculationRelevant(string memberName);
        bool CanHaveUserDefinedValue(string memberName);
        IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyCheckerForChild(string childName);
    }
}
