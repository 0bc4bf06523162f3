using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.CompileWorkflowAddIn.Services.Enums;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.CompileWorkflowAddIn.Services
{
    /// <summary>
    /// Interface declaration of Safety Compile support manager.
    /// </summary>
    internal interface ISafetyCompileSupportManager : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether is safety compile execution context available.
        /// </summary>
        /// <value>The boolean value indicating whether is safety compile execution context available.</value>
        bool IsSafetyCompileExecutionContextAvailable { get; }
        
        /// <summary>
        /// Executes the safety compile workflow item.
        /// </summary>
        /// <param name="inputBrowsables">The input browsables.</param>
        /// <param name="fCpu"></param>
        /// <param name="compileFeedback">The compile feedback</param>
        /// <returns>The execution result.</returns>
        AddInExecutionState ExecuteSafetyCompileWorkItem(IEnumerable<IBrowsable> inputBrowsables, IFCpu fCpu, ICompileFeedback compileFeedback);

        /// <summary>
        /// Rollback to the safety compile workflow item.
        /// </summary>
        /// <param name="inputBrowsables">The input browsables.</param>
        void RollbackSafetyCompileWorkItem(IEnumerable<IBrowsable> inputBrowsables);

        /// <summary>
        /// Retrieves the safety compile workflow item.
        /// </summary>
        /// <returns>The safety compile workflow item.</returns>
        string SafetyCompileWorkflowItem();
    }
}
