using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Due to calculation needs maybe necessary to ignore declared variables - this checkers are for that case suitable
    /// The interface abstraction is used by Bis related calculation where the calculation of variables itself is encapsulated and maybe different by use cases
    /// </summary>
    internal interface IInterfaceMemberRelevancyChecker
    {
        /// <summary>
        /// Returns if the member is completely skippable - useful for implementation details which should not be visualized while still being part of the interface
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        bool IsSkippable(IInterfaceMember member);

        /// <summary>
        /// Each member must be at least calculatable as if it would not have a value (For example StructRef needs to be calculated in any case as call argument for example - even if the member has no value)
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        bool CanHaveUserDefinedValue(IInterfaceMember member);

        /// <summary>
        /// Returns false - if the member is of some special type that is not calculated using this matching logic (see SafeFbMode)
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        bool IsCalculationRelevant(IFDataMember member);

        /// <summary>
        /// Returns the checker for a named child so nested members keep their own relevancy rules.
        /// </summary>
        IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyCheckerForChild(string childName);
    }
}
