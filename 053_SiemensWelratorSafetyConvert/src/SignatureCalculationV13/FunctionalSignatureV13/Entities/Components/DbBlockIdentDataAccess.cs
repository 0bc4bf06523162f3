/*
 * Supplies the identity and names of an access to a whole data block, keyed by the ident's name.
 * The identity is an OrderInvariant CRC over the fail-safe property identification followed by the
 * block name, read from CurrentValue after both feeds. The displayed type name is the same name
 * passed through IdentNameFormatter.GetCleanName. The access is never reported as multi-instance.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal partial class DbBlockIdentDataAccess : BaseIdentDataAccess, IDbAccessIdentDataAccess
    {
        public DbBlockIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, bool isPlain)
          : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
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
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            fsig.CalcFuncSigCRC_NextValue(FailSafePropertyIdentification);
            fsig.CalcFuncSigCRC_NextValue(GetBlockName());
            return fsig.CurrentValue;
        }

        /// <summary>
        /// The name of the whole data block accessed: the ident's name, as for an instance data block's access.
        /// </summary>
        private string GetBlockName()
        {
            return IdentWrapper.Name;
        }

        /// <summary>
        /// Returns, for the IDbAccessIdentDataAccess contract, the same uncleaned string that feeds
        /// the identity CRC.
        /// </summary>
        public string GetDbName()
        {
            return GetBlockName();
        }

        public bool IsMultiInstAccess
        {
            get { return false; }
        }
    }
}
