using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Coordinates the OB work for one controller: generating OBs, inserting and deleting RSE
    /// calls, and checking OB rules.
    /// </summary>
    public interface IBusinessLogicOBConfiguration
    {
        /// <summary>
        /// Init takes the service provider the other members rely on, so call it before any of
        /// them.
        /// </summary>
        void Init(System.IServiceProvider serviceProvider);

        /// <summary>
        /// Calls OBGenerateService and sets a new instance data object for each OB
        /// </summary>
        bool GenerateOBs(IRSECoreObject controllerTargetCoreObject,
            IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog);

        /// <summary>
        /// Each bool result reports success; failures are reported through the compile output log
        /// that is passed in.
        /// </summary>
        bool InsertRSECallInObs(IRSEIecplFacade rseIecplFacade, IRSECoreObject controllerTargetCoreObject,
            IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog);

        /// <summary>
        /// Deletes the RSE calls in all obs, that are intended 
        /// </summary>
        bool DeleteRseCallsfromOBs(IRSEIecplFacade rseIecplFacade, IRSECoreObject controllerTargetCoreObject,
            IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog);

        /// <summary>
        /// Checks the OBs against the list the PLC supports and returns error information for the
        /// error state asked for.
        /// </summary>
        IErrorInfo CheckOBRules(IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettings,
            System.Collections.Generic.IList<int> plcSupportedObs, ErrorState searchedErrorState);

        /// <summary>
        /// The method checks if OBs exists that are not in the rse supported list of OBSs
        /// </summary>
        /// <returns>true, if compile was executed or false if compile is canceled</returns>
        bool NotExistNotSupportedBrivobexOBsAfterUpload(IRSECoreObject instanceDataCpuCoreObject,
            IRseSettingsProxy rseSettingsProxy, IFeedbackLog compileOutputLog);
    }
}
