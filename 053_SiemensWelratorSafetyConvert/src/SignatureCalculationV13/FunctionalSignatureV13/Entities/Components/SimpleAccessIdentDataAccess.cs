/*
 * Handles a simple operand access. Whether it targets F-periphery is asked of the periphery
 * identification accessor on each use and is not cached. An F-periphery access takes its identity
 * from the periphery identification and exposes its F-module. Any other access is identified by
 * its variable name, which is also its displayed type name.
 */
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using OperandRange = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using IPeripheryIdentificationAccessor = Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.IPeripheryIdentificationAccessor;
using BaseIdentDataAccess = global::Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories.IdentDataAccess.BaseIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class SimpleAccessIdentDataAccess : BaseIdentDataAccess, ISimpleAccessIdentDataAccess
    {
        private readonly IPeripheryIdentificationAccessor m_PeripheryIdentificationAccessor;

        public SimpleAccessIdentDataAccess(IFunctionalSignatureBlFactory functionalSignatureBlFactory, IIdentWrapper identWrapper, IPeripheryIdentificationAccessor peripheryIdentificationAccessor, bool isPlain)
            : base(functionalSignatureBlFactory, identWrapper, isPlain)
        {
            m_PeripheryIdentificationAccessor = peripheryIdentificationAccessor;
        }

        public bool IsFPeriphery
        {
            get { return m_PeripheryIdentificationAccessor.IsFPeriphery(this); }
        }

        /// <summary>
        /// Offset and range are read through a cast to ISimpleAccessWrapper, which throws
        /// InvalidCastException for any other kind of wrapper.
        /// </summary>
        public uint AbsOffset
        {
            get { return ((ISimpleAccessWrapper)IdentWrapper).AbsOffset; }
        }

        public OperandRange Range
        {
            get { return ((ISimpleAccessWrapper)IdentWrapper).Range; }
        }

        /// <summary>
        /// Callers must check IsFPeriphery first: for a standard access this getter throws
        /// FunctionalSignatureException instead of returning null.
        /// </summary>
        public IFModule UsedFModule
        {
            get 
            {
                if (!IsFPeriphery)
                {
                    throw new FunctionalSignatureException("Tried to get the used fmodule of a non failsafe identdataaccess. Check 'IsFPeriphery' prior to call this property.");
                }

                return m_PeripheryIdentificationAccessor.GetFModule(this);
            }
        }

        public override string FETypeName
        {
            get
            {
                return IdentWrapper.VariableName;
            }
        }

        public override IFSignatureValue GetIdentityValue()
        {
            IFSignatureCrc fsig = FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
            // Each branch feeds exactly one value, and the value returned by that feed is the
            // result. No fail-safe property identification is added in either branch.
            if (IsFPeriphery)
            {
                return fsig.CalcFuncSigCRC_NextValue(m_PeripheryIdentificationAccessor.GetPeripheryIdentification(this));
            }
            else
            {
                return fsig.CalcFuncSigCRC_NextValue(IdentWrapper.VariableName);
            }
        }
    }
}
