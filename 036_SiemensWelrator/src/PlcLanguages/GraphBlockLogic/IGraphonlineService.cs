/*
 * Defines online access to a graph block through a debug job. It covers monitoring of operands,
 * active, disturbed and timed steps, transitions, operating mode, learning mode and alarm states,
 * and commands that switch modes, activate steps and toggle processing options. Init takes the
 * code block, watch job and trigger, and ReInit swaps in a new watch job. Monitor calls return an
 * AppendJobResult and hand their data back through an out value, while commands return only the
 * result.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    public interface IGraphOnlineService
    {
        int IDBNumber { get; set; }

        void Init(ICodeBlock codeBlock, IDebugJob watchJob, IDebugTrigger trigger);

        void ReInit(IDebugJob newWatchJob);

        AppendJobResult MonitorOperand(Ident.IOperand operand, out IDebugValue debugValue);

        AppendJobResult MonitorActiveSteps(out IGraphStatusData activeSteps);

        AppendJobResult MonitorStepTimes(string stepName, out IGraphStatusData stepTimes);

        AppendJobResult MonitorDisturbedSteps(out IGraphStatusData disturbedSteps);

        AppendJobResult MonitorDisturbedStepsDetails(List<string> stepNames, out IGraphStatusData disturbedSteps);

        AppendJobResult MonitorTrueTransitions(out IGraphStatusData trueTransitions);

        AppendJobResult MonitorFulfilledTransitions(List<string> transNames, out IGraphStatusData fulfilledTransitions);

        AppendJobResult MonitorOperatingMode(out IGraphStatusData operatingMode);

        AppendJobResult MonitorAdvancedDebugParams(out IGraphStatusData advancedDebugParams);

        AppendJobResult MonitorSupStates(List<string> stepNames, out IGraphStatusData supStates);

        AppendJobResult MonitorILStates(List<string> stepNames, out IGraphStatusData ilStates);

        /// <summary>
        /// Unlike the monitor calls, this returns no AppendJobResult; its proposal comes only
        /// through the out value.
        /// </summary>
        void ShowSynchronizationProposal(GraphSynchronizationStrategy synchrStrategy, out IGraphStatusData proposedSteps);

        AppendJobResult MonitorActionENO(string stepName, int actionID, out IDebugValue debugValue);

        AppendJobResult MonitorLearningModeData(out IGraphStatusData learningModeData);

        AppendJobResult MonitorLModeStepTimes(out IGraphStatusData lModeStepTimes);

        /// <summary>
        /// Takes no arguments and hands back no data apart from the result.
        /// </summary>
        AppendJobResult MonitorGlobTime();

        AppendJobResult AcknowledgeSupFaults();

        AppendJobResult InitializeSequencer();

        AppendJobResult SwitchOffSequencer();

        AppendJobResult SwitchMode(GraphOperatingModeEnum newMode);

        AppendJobResult ActivateStep(int stepNumber);

        AppendJobResult DeactivateStep(int stepNumber);

        /// <summary>
        /// Takes several step numbers in one call, whereas ActivateStep and DeactivateStep each
        /// take one.
        /// </summary>
        AppendJobResult ActivateSteps(List<int> stepNumbers);

        AppendJobResult SwitchSequencer();

        /// <summary>
        /// Each of these boolean switches turns one option on or off according to its enable flag.
        /// </summary>
        AppendJobResult StepSkipping(bool enable);

        AppendJobResult AcknowledmentRequired(bool enable);

        AppendJobResult SequenceHalted(bool enable);

        AppendJobResult TimesHalted(bool enable);

        AppendJobResult PermanentIlProcessing(bool enable);

        AppendJobResult PermanentTransProcessing(bool enable);

        AppendJobResult ActionsProcessing(bool enable);

        AppendJobResult IlProcessing(bool enable);

        AppendJobResult SupProcessing(bool enable);

        AppendJobResult LearningMode(bool enable);

        AppendJobResult SetSupThreshold(int threshold);

        AppendJobResult SetWarnThreshold(int threshold);

        AppendJobResult ResetLearnedTimes();

        void Recalculate();

        void CleanUp();

        IDebugDevice DebugDevice { get; }
    }
}
