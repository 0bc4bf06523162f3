using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// RSE business logic
    /// </summary>
    public interface IRseBusinessLogic : IDlc, IServiceProvider
    {
        /// <summary>
        /// Generate everything needed to make CPU RSE enabled
        /// </summary>
        /// <param name="cpuObject"> plcObject</param>
        /// <param name="rseInstanceData"> instance data</param>
        /// <param name="compileResult"> compile return value</param>
        /// <returns> true if no error</returns>
        bool Generate(IRSECoreObject cpuObject, IRseInstanceData rseInstanceData, IProgressWrapper progressWrapper, IFeedbackLog compileOutputLog, out CompileReturnValue compileResult);

        /// <summary>
        /// Removes what Generate created for the CPU; progress and log output go to the given
        /// wrapper and log.
        /// </summary>
        bool Delete(IRSECoreObject cpuObject, IRseInstanceData instanceData, IProgressWrapper progressWrapper, IFeedbackLog compileOutputLog);

        /// <summary>
        /// Tells whether the CPU needs a new compile for its instance data.
        /// </summary>
        bool CheckForNeedCompile(ICoreObject cpuObject, IRseInstanceData rseInstanceData);
    }
}
