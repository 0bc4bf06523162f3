using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Interface.ValueValidator
{
    /// <summary>
    /// Interface for safety runtime group value validation.
    /// </summary>
    public interface IRuntimeGroupValueValidator
    {
        /// <summary>
        /// True if the assignment of a suggested new warn cycle time to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the warn cycle time.</param>
        /// <param name="newWarnCycleTime">The suggested warn cycle time.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new warn cycle time is valid, false otherwise.</returns>
        bool IsValidWarnCycleTime(IFRuntimegroup rtg, int newWarnCycleTime, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested new max cycle time to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the max cycle time.</param>
        /// <param name="newMaxCycleTime">The suggested max cycle time.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new max cycle time is valid, false otherwise.</returns>
        bool IsValidMaxCycleTime(IFRuntimegroup rtg, int newMaxCycleTime, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested system info name to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the RTG system info name.</param>
        /// <param name="newRtgSysInfoName">The suggested system info name.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new system info name is valid, false otherwise.</returns>
        bool IsValidRtgSysInfoName(IFRuntimegroup rtg, String newRtgSysInfoName, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested new fob number to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the fob cycle time.</param>
        /// <param name="newFobCycleTime">The suggested fob number.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new fob cycle time is valid, false otherwise.</returns>
        bool IsValidFobCycleTime(IFRuntimegroup rtg, int newFobCycleTime, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested new phase shift to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the phase shift.</param>
        /// <param name="newPhaseShift">The suggested phase shift.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new phase shift is valid, false otherwise.</returns>
        bool IsValidFobPhaseShift(IFRuntimegroup rtg, int newPhaseShift, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested new priority number to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the priority.</param>
        /// <param name="newPriority">The suggested priority.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new priority is valid, false otherwise.</returns>
        bool IsValidFobPriority(IFRuntimegroup rtg, int newPriority, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested new fob number to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the fob number.</param>
        /// <param name="newNumber">The suggested fob number.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new number is valid, false otherwise.</returns>
        bool IsValidFobNumber(IFRuntimegroup rtg, int newNumber, out ValidatorFeedback feedback);

        /// <summary>
        /// True if the assignment of a suggested processing block name to the specified runtime group is allowed.
        /// False otherwise. Assignment of an invalid value leads to feedback. The out parameter will be set to true in this
        /// case.
        /// </summary>
        /// <param name="rtg">The runtime group that is evaluated for the fob processing block name.</param>
        /// <param name="processingBlockName">The suggested processing block name.</param>
        /// <param name="processingBlock">Gives back the corresponding processing block.</param>
        /// <param name="feedback">The feedback that is generated if the assigned value is invalid.</param>
        /// <returns>True if the assignment of the suggested new processing block name is valid, false otherwise.</returns>
        bool IsValidProcessingBlock(IFRuntimegroup rtg, String processingBlockName, out ICodeBlockBase processingBlock, out ValidatorFeedback feedback);
    }
}
