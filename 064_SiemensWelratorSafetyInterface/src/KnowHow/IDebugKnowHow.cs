using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCModel.DOLExternal.Callable;
using Siemens.Welrator.PlcLanguages.PLCModel.DOLExternal.FromRefer;
using Siemens.Welrator.PlcLanguages.PLCModel.DOLExternal.Variable;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.UI;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{/// <summary>
    /// Remark: This interface extends the debug knowhow of the plcl interface.
    /// </summary>
    public interface IDebugKnowHow : IFailsafeKnowHow
    {
        ///<summary>
        /// Checks if the JobType is accepted for failsafe elements.
        ///</summary>
        ///<param name="type">Type of the JobType.</param>
        /// <returns>Code defining the status of the possibility.</returns>
        CanJobResult CheckIfJobTypeIsPossible(JobType type);

        /// <summary>
        /// Checks FOperand type for modifying.
        /// </summary>
        /// <param name="blockService">Block service to get reference to the PLCModel object.</param>
        /// <param name="debugEntry">The debug entry to be verified.</param>
        /// <param name="currentStatus">The current debug status at execution time.</param>
        /// <returns></returns>
        IMessageCell CheckFOperandForModify(IBlockService blockService, IFailsafeEntry debugEntry, CurrentDebugStatus currentStatus);

        /// <summary>
        /// Checks FOperand type for bloackpoint.
        /// </summary>
        /// <param name="currentStatus">The current debug status at execution time.</param>
        /// <returns></returns>
        IMessageCell CheckFOperandForBreakpoint(CurrentDebugStatus currentStatus);

        /// <summary>
        /// Checks FOperand type for conditions.
        /// </summary>
        /// <param name="currentStatus">The current debug status at execution time.</param>
        /// <returns></returns>
        IMessageCell CheckFOperandForCondition(CurrentDebugStatus currentStatus);

        /// <summary>
        /// Checks gates carrying FOperands for ability of showing or toggling enable outputs.  
        /// </summary>
        /// <returns></returns>
        IMessageCell CheckFOperandForEnableOutputs();

        /// <summary>
        /// Checks FOperand type for forces.
        /// </summary>
        /// <returns></returns>
        IMessageCell CheckFOperandForForce();

        /// <summary>
        /// Checks FOperand gate for stop operation
        /// </summary>
        /// <returns></returns>
        IMessageCell CheckFOperandForStop();

		/// <summary>
		/// Returns FCompTIS_Mode for the given tisId.
		/// </summary>
		/// <param name="tisId">The TIS ID.</param>
		/// <returns>The corresponding FCompTIS_Mode.</returns>
		FCompTISMode GetTISMode(string tisId);
    }
}
