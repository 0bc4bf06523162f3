/*
 * Contract supplying functional and system version identifiers for macros, located by source
 * element, and for library calls, located by ident data access or, for the functional identifier
 * only, by a version GUID string.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface ILibIdentifierAccessor
    {
        IFSignatureValue GetMacroFunctionalIdentifier(ISourceElement sourceElement);
        IFSignatureValue GetLibCallFunctionalIdentifier(IIdentDataAccess identDataAccess);
        IFSignatureValue GetLibCallFunctionalIdentifier(string versionGuid);

        /// <summary>
        /// System version identifiers have no string overload, unlike
        /// GetLibCallFunctionalIdentifier.
        /// </summary>
        IFSignatureValue GetMacroSystemVersionIdentifier(ISourceElement sourceElement);
        IFSignatureValue GetLibCallSystemVersionIdentifier(IIdentDataAccess identDataAccess);
    }
}
