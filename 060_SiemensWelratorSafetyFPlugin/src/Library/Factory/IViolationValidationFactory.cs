/*
 * Returns a violation database validator chosen by the violation type it is given.
 */
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes;

namespace Siemens.Welrator.Safety.FPlugin.Library.Factory
{
    internal interface IViolationValidationFactory
    {
        IViolationDatabaseValidator GetViolationValidator(ViolationType violationType);
    }
}
