/*
 * Computes V13-format functional signatures and records conversion F-hardware signatures on driver
 * instance DBs. CalculateSignatures takes all block signatures from the V13 service and passes
 * them to the base class check before returning them. The two overrides compute an instance DB's
 * F-hardware signature and fold it into the shared result map. A missing V13 signature can be
 * added there, and the F-hardware value is saved on the block.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class SafetySignaturesV13Handler : SafetySignaturesHandlerBase
    {
        private readonly IPlainFunctionalSignatureServiceV13 m_FunctionalSignatureServiceV13;

        /// <summary>
        /// Both services are required. The V13 service is kept here, and the failsafe signature
        /// service goes to the base constructor, where it is available as m_SignatureService.
        /// </summary>
        public SafetySignaturesV13Handler(IPlainFunctionalSignatureServiceV13 plainFunctionalSignatureServiceV13, IFailsafeSignatureService signatureService)
            : base(signatureService)
        {
            if (plainFunctionalSignatureServiceV13 == null)
            {
                throw new ArgumentNullException("plainFunctionalSignatureServiceV13");
            }
            m_FunctionalSignatureServiceV13 = plainFunctionalSignatureServiceV13;
        }

        public override IFunctionalSignaturesBlockData<uint> CalculateSignatures(IFCpu fCpu)
        {
            IFunctionalSignaturesBlockData<uint> recalculatedBlockData = m_FunctionalSignatureServiceV13.CalculateBlockSignatures(fCpu);
            CheckDriverBlocksSignatures(recalculatedBlockData);
            return recalculatedBlockData;
        }

        protected override uint CalculateConversionFhws(IFBlock idb)
        {
            // The base service must also implement ICodedFunctionalSignatureService, and the block
            // must be an IFInstanceDataBlock; otherwise the casts throw InvalidCastException.
            return ((ICodedFunctionalSignatureService)m_SignatureService).CalculateModuleFunctionalHardwareSignature((IFInstanceDataBlock)idb);
        }

        protected override void HandleConversionOfFhws(IFBlock idb, uint fHwsValue, IFunctionalSignaturesBlockData<uint> recalculatedBlockData)
        {
            // When the block's stored functional signature is 0, the V13 service computes the
            // driver IDB signature. That signature is written into the result map and replaces any
            // entry for the block.
            if (idb.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value == 0)
            {
                uint calculatedFunctionalSignature = CalculateFunctionalSignatureV13(idb);
                recalculatedBlockData.BlockSignatures[idb] = calculatedFunctionalSignature;
            }
            // FhwsConvert is written in every case, whether or not a signature was computed. The
            // V14 handler compares against this field.
            StoreConversionFhws(idb, fHwsValue);
        }

        private uint CalculateFunctionalSignatureV13(IFBlock idb)
        {
            return m_FunctionalSignatureServiceV13.CalculateDriverIdbSignature((IFInstanceDataBlock)idb);
        }

        private void StoreConversionFhws(IFBlock idb, uint fHwsConvert)
        {
            idb.FhwsConvert = fHwsConvert;
        }
    }
}
