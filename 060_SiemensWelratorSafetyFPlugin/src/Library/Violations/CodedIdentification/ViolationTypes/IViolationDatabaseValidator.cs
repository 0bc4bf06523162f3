/*
 * Declares a check run over one whole IViolationDatabase, which takes the database itself as input
 * instead of a signature repository reader.
 */
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification.ViolationTypes
{
    internal interface IViolationDatabaseValidator
    {
        void Validate(IViolationDatabase violationDatabase);
    }
}
