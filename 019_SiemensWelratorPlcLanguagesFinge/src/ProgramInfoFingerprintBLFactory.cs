namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction;
    using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;

    /// <summary>
    /// Factory for providing business logics of the fingerprint service infrastructure for program information.
    /// </summary>
    internal sealed class ProgramInfoFingerprintBLFactory : FingerprintBLFactoryBase
    {
        private const string ClassNameForTrace = "FingerprintService.ProgramInfoFingerprintBLFactory";
        
        /// <summary>
        /// Shared delegate, so every business logic created here runs in standard operation mode.
        /// </summary>
        private static readonly Func<FingerprintInfrastructureOperationMode> s_StandardOperationModeFunc = () => FingerprintInfrastructureOperationMode.Standard;
        
        /// <summary>
        /// Factory method for creating the business logic object that is dedicated to executions of the fingerprint infrastructure
        /// for the program information.
        /// </summary>
        /// <param name="coreObject">The <see cref="ICoreObject"/>.</param>
        /// <param name="serviceCookie">The service cookie of the created business logic.</param>
        /// <returns>An object providing a fingerprint infrastructure business logic for the specified artifact.</returns>
        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            var traceService = this.CreateTraceInfrastructure(coreObject);

            // Tracing is optional; a null service or a null debug channel skips the message.
            traceService?.TraceDebug?.Trace(ClassNameForTrace + '.' + nameof(this.CreateBusinessLogicObject), $"{traceService.ObjectTraceId} - Creating FingerprintBL - ServiceID: {serviceCookie}");

            // The data layer is bound to this core object and shares the trace service of the
            // business logic.
            var businessLogic = new FingerprintBL(
                                                  new DataBaseLayerForExpandoAttributeSet<IExpandoInformationData>(coreObject) { TraceService = traceService },
                                                  serviceCookie,
                                                  this.WorkingContext,
                                                  this.GetNewDataVersion,
                                                  s_StandardOperationModeFunc,
                                                  traceService: traceService);

            return businessLogic;
        }
    }
}
