/*
 * Gives checkers access to a whole graph block: its core object, PLC info, compiler options, block
 * interface, pre- and post-operations, sequences, steps, transitions, jumps and alarm settings.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IGraphModelToCheck
    {
        ICoreObject BlockCoreObject { get; }
        VELVOTROInfo PLCInfo { get; }
        IGraphCompilerOptions GetCompilerOptions();
        IBLBlockInterface GetBlockInterface();
        IEnumerable<IPermanentOperationToCheck> GetPreOperations();
        IEnumerable<ISequenceToCheck> GetSequences();
        IEnumerable<IStepToCheck> GetSteps();
        /// <summary>
        /// Steps and transitions are each offered both unsorted and sorted by number, so a caller
        /// can pick the order it needs.
        /// </summary>
        IEnumerable<IStepToCheck> GetStepsSortedByNumber();
        IEnumerable<ITransitionToCheck> GetTransitions();
        IEnumerable<ITransitionToCheck> GetTransitionsSortedByNumber();
        IEnumerable<IPermanentOperationToCheck> GetPostOperations();
        IEnumerable<IJumpToCheck> GetJumps();
        IAlarmingSettingsToCheck GetAlarmingSettings();
        int GetInitialStepCount();
        int GetMaxActiveStepCounter();
        bool AreErrorsInFeedback();
    }
}
