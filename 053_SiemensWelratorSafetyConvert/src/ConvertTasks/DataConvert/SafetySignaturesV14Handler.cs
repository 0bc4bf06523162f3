/*
 * Computes V14 functional signatures for an F-CPU through the failsafe signature service and
 * reconciles them with driver instance DBs. CalculateSignatures requests V14 block signatures,
 * adds F-hardware signatures for driver IDBs missing from the result, and then runs the base class
 * check. HandleConversionOfFhws drops a block's entry when its current F-hardware signature
 * differs from the one saved in FhwsConvert.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class SafetySignaturesV14Handler : SafetySignaturesHandlerBase
    {
        public SafetySignaturesV14Handler(IFailsafeSignatureService signatureService)
            : base(signatureService)
        {
        }

        public override IFunctionalSignaturesBlockData<uint> CalculateSignatures(IFCpu fCpu)
        {
            var recalculatedBlockData = ((IPlainFunctionalSignatureService)m_SignatureService).CalculateBlockSignatures(fCpu, FunctionalSignatureVersion.V14);
            // Runs after the V14 calculation, so calculated entries take priority, because
            // existing keys are never overwritten.
            IntegrateDriverIdbs(fCpu, recalculatedBlockData);
            CheckDriverBlocksSignatures(recalculatedBlockData);
            return recalculatedBlockData;
        }

        protected override uint CalculateConversionFhws(IFBlock idb)
        {
            return ((ICodedFunctionalSignatureService)m_SignatureService).CalculateModuleFunctionalHardwareSignature((IFInstanceDataBlock)idb);
        }

        protected override void HandleConversionOfFhws(IFBlock idb, uint fHwsValue, IFunctionalSignaturesBlockData<uint> recalculatedBlockData)
        {
            // Example: FhwsConvert 0x10 against fHwsValue 0x10 keeps the entry, while 0x10 against
            // 0x11 removes it. The ContainsKey test makes a block absent from the map a no-op.
            if (GetStoredConversionFhws(idb) != fHwsValue &&  recalculatedBlockData.BlockSignatures.ContainsKey(idb ))
            {
                recalculatedBlockData.BlockSignatures.Remove(idb);
            }
        }

        private void IntegrateDriverIdbs(IFCpu fCpu, IFunctionalSignaturesBlockData<uint> recalculatedBlockData)
        {
            IDictionary<IFBlock, uint> driverIdbFhwsValues = ((ICodedFunctionalSignatureService)m_SignatureService).CalculateAllModuleFunctionalHardwareSignatures(fCpu);
            foreach (var driverIdb in driverIdbFhwsValues.Keys)
            {
                if(!recalculatedBlockData.BlockSignatures.ContainsKey(driverIdb))
                {
                    recalculatedBlockData.BlockSignatures[driverIdb] = driverIdbFhwsValues[driverIdb];
                }
            }
        }

        private uint GetStoredConversionFhws(IFBlock idb)
        {
            return idb.FhwsConvert;
        }
    }
}
