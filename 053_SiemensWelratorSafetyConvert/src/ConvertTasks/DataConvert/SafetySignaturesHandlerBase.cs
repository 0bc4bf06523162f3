/*
 * Declares how the functional signatures of a failsafe CPU are recalculated, and a base class that
 * holds the step for cover driver blocks. Subclasses implement CalculateSignatures and can call
 * CheckDriverBlocksSignatures on the recalculated data. That method takes each instance data block
 * marked as a Plus cover block of Standard origin. It gets a value for the block from
 * CalculateConversionFhws and hands that value and the data to HandleConversionOfFhws.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal interface ISafetySignaturesHandler
    {
        IFunctionalSignaturesBlockData<uint> CalculateSignatures(IFCpu fCpu);
    }

    internal abstract class SafetySignaturesHandlerBase : ISafetySignaturesHandler
    {
        protected readonly IFailsafeSignatureService m_SignatureService;

        public abstract IFunctionalSignaturesBlockData<uint> CalculateSignatures(IFCpu fCpu);

        protected abstract void HandleConversionOfFhws(IFBlock idb, uint fHwsValue,  IFunctionalSignaturesBlockData<uint> recalculatedBlockData);
        protected abstract uint CalculateConversionFhws(IFBlock idb);

        protected SafetySignaturesHandlerBase(IFailsafeSignatureService signatureService)
        {
            if (signatureService == null)
                throw new ArgumentNullException(nameof(signatureService));
            m_SignatureService = signatureService;
        }

        protected void CheckDriverBlocksSignatures(
            IFunctionalSignaturesBlockData<uint> recalculatedBlockData)
        {
            // The matching entries are copied into a list first, so HandleConversionOfFhws can
            // change BlockSignatures without breaking the enumeration.
            var driverIdbs =
                recalculatedBlockData.BlockSignatures.Where(t => IsCoverIdb(t.Key)).ToList();
            foreach (var driverIdb in driverIdbs)
            {
                var newFhwsValue = CalculateConversionFhws(driverIdb.Key);
                HandleConversionOfFhws(driverIdb.Key, newFhwsValue, recalculatedBlockData);
            }
        }

        /// <summary>
        /// All five tests must hold; HasBlockExtension is checked before FBlockExtension is read.
        /// </summary>
        private bool IsCoverIdb(IFBlock fBlock) =>  fBlock is IFInstanceDataBlock 
                                                    && fBlock.HasBlockExtension 
                                                    && fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Cover 
                                                    && fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.Plus
                                                    && fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.Standard;

    }
}
