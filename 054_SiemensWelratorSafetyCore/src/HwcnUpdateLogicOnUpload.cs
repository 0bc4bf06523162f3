using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Common.FEngineDlc;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Handles Upload only. It sets up the model of an uploaded F-CPU when the MasterControlRelay
    /// object is missing.
    /// </summary>
    internal class HwcnUpdateLogicOnUpload : IHwcnUpdateLogic
    {
        #region Private Member Fields

        private readonly IModelEnvironment m_FCpuModelEnvironment;
        private readonly IDefaultBlockRanges m_DefaultBlockRanges;

        #endregion

        #region Construction

        public HwcnUpdateLogicOnUpload(IModelEnvironment modelEnvironment, IDefaultBlockRanges defaultBlockRanges)
        {
            if (modelEnvironment == null)
            {
                throw new ArgumentNullException("modelEnvironment");
            }
            if (defaultBlockRanges == null)
            {
                throw new ArgumentNullException("defaultBlockRanges");
            }

            m_FCpuModelEnvironment = modelEnvironment;
            m_DefaultBlockRanges = defaultBlockRanges;
        }

        #endregion

        #region IHwcnUpdateLogic Members

        public bool CanHandleMode(HwcnUpdateMode mode)
        {
            return mode == HwcnUpdateMode.Upload;
        }

        public void HandleUpdate(IFCpu fCpu)
        {
            // - the MasterControlRelay block was announced but is not existent in the project
            // - the model for the 'standard' blocks is initialized with at least an invalid MasterControlRelay 
            // --> create an additional object if it does not exist already
            if (fCpu.CpuInformation.IsFailsafeFunctionalityActive && fCpu.GetAdditionalCoreObject(AdditionalCoreObjects.MasterControlRelay) == null)
            {
                // Block ranges are recalculated only together with the model setup, never on their
                // own.
                m_FCpuModelEnvironment.Setup (fCpu.ExtractEncapsulatedCoreObject());
                m_DefaultBlockRanges.Calculate(fCpu);
            }
        }

        #endregion
    }
}
