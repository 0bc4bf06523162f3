/*
 * Creates IIdentDataAccess for an ident wrapper; the compile interface member is optional and is
 * null when omitted.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IIdentDataAccessFactory
    {
        IIdentDataAccess GetIdentDataAccess(IIdentWrapper identWrapper, ICompileInterfaceMember dataMember = null);
    }
}
