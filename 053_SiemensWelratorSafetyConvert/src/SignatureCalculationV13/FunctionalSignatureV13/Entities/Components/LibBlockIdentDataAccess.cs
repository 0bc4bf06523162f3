/*
 * Represents a reference to a library block. Its identity is always the empty signature value, so
 * neither the block name nor its version changes the signature through GetIdentityValue. The
 * version GUID is exposed separately, as a string, through the explicitly implemented
 * ILibElementGUIDProvider. The displayed type name is the block name cleaned by
 * IdentNameFormatter.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class LibBlockIdentDataAccess : BaseIdentDataAccess, ILibElementGUIDProvider
    {
        private string GetBlockName()
        {
            return ((ILibBlockIdentWrapper)IdentWrapper).BlockName;
        }

        public LibBlockIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ILibBlockIdentWrapper identWrapper, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
        }

        string ILibElementGUIDProvider.GetVersionGuid()
        {
            return ((ILibBlockIdentWrapper)IdentWrapper).VersionGuid.ToString();
        }

        public override string FETypeName
        {
            get
            {
                return IdentNameFormatter.GetCleanName(GetBlockName());
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            return FSignatureFactory.GetEmptySignatureValue();
        }
    }
}
