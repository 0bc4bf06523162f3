/*
 * Builds ident data access for plain code, either from a label name or from an existing ident
 * wrapper.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IPlainIdentDataAccessBuilder
    {
        IIdentDataAccess GetIdentDataAccessForLabel(string labelName);

        IIdentDataAccess GetIdentDataAccessForIdentWrapper(IIdentWrapper identWrapper);
    }
}
