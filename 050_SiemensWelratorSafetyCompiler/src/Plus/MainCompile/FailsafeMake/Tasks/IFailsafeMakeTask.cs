using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Tasks
{
    /// <summary>
    /// Task definitions for failsafe make tasks
    /// </summary>
    /// <remarks>
    /// These definitions are used by the failsafe make task class to execute concrete tasks.
    /// </remarks>
    public enum FailsafeMakeTaskDefinition
    {
        /// <summary>
        /// The unknown task definiton
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The compiler copyprotection task.
        /// Check and refresh of the compiler copyprotection.
        /// This task is independent of <see cref="PrepareProtect"/> and <see cref="Protect"/>.
        /// </summary>
        UserKnowHowProtectionVerification = 1,

        /// <summary>
        /// The numbering task: reordering of block numbers
        /// </summary>
        BlockNumbersUpdate = 2,

        /// <summary>
        /// Initializes the all coded tree clients which can be created right now without a coded tree.
        /// (e.g. make file creation)
        /// </summary>
        InitializeClientsWhichCodedTree = 3,

        /// <summary>
        /// Create or update the coded tree from plain block calculate atual coded tree signature.
        /// (Full or partial update)
        /// When all unchanged block will calculated coded signatures from its f sources.
        /// </summary>
        GenerateCodedTree = 4,

        /// <summary>
        /// Validates the coded tree to determine which coded blocks are not used within official frame blocks.
        /// This blocks are consistency protected. Verifies that protected and non protected blocks are not mixed within fprogram.
        /// </summary>
        CodedTreePreProtectValidation = 5,

        /// <summary>
        /// The register create not changed block on fprogram and coded signatures for plain block names.
        /// </summary>
        ExecuteRegisteredSetUsedInFProgram = 6,

        /// <summary>
        /// Calculates the coded signatures for plain blocks.
        /// </summary>
        CalculateAndPersistPlainSignatures = 7,

        /// <summary>
        /// The prepare consistency protect task.
        /// This task prepares the consistency protection by the comparison of TIAOpns consistency data and the current ObjectFrame.
        /// </summary>
        PrepareProtect = 8,

        /// <summary>
        /// The full coded tree signature task needs to execute always for this relevant programs, independent of consistency incremental execution.
        /// Because this protect signature is a built trough all signtures for all included blocks.
        /// </summary>
        CalculateCompileSignaturesForCodedBlocks = 9,

        /// <summary>
        /// The consistency protect task performs the context protection with valid Checkpoint checkins.
        /// </summary>
        Protect = 10,

        /// <summary>
        /// The context protection always reloads the whole states
        /// </summary>
        CalculateCompileSignaturesForGlobalFProgramContext = 11,

        /// <summary>
        /// Coded logic generated.
        /// </summary>
        CalculateCodedProgram = 12,
        /// <summary>
        /// The store function version usages task
        /// </summary>
        StoreFunctionVersionUsages = 13,

        /// <summary>
        /// Generates the end frame.
        /// </summary>
        GenerateEndFrame = 14,
        /// <summary>
        /// The block interfaces update task
        /// </summary>
        BlockInterfaceUpdate = 15,

        /// <summary>
        /// The write data blocks
        /// </summary>
        WriteDataBlocks = 16,

        /// <summary>
        /// The calculate system signature task
        /// </summary>
        CalculateSystemSignature = 17,

        /// <summary>
        /// The generate fob splits task
        /// </summary>
        GenerateFobSplits = 18,

        /// <summary>
        /// The write coded tree task
        /// </summary>
        WriteCodedTree = 19,

        /// <summary>
        /// The write signatures to system information database
        /// </summary>
        WriteSignaturesToSystemInfoDb = 20,

        /// <summary>
        /// The remove unused variables task
        /// </summary>
        RemoveUnusedVariables = 21,

        /// <summary>
        /// The finish clients which need coded tree task
        /// </summary>
        FinishClientsWhichNeedCodedTree = 22,

        /// <summary>
        /// The complete flag task
        /// </summary>
        Complete = 23,

        /// <summary>
        /// The StoreUsedObjects Task
        /// </summary>
        StoreUsedObjects = 24,

        /// <summary>
        /// The ProtectionDataTask
        /// </summary>
        ProtectionDataWrite = 25,
        
        /// <summary>
        /// Update the filesize of the F blocks before generating the block numbers, because the filesize of F blocks has changed
        /// </summary>
        RecalculateFSpecificLoadmemory = 26,

        /// <summary>
        /// Deletes any existing coded instance data blocks which were not registered in coded tree.
        /// </summary>
        CleanupOrphanedCodedInstanceDataBlocks = 27,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BasicCheck = 28,
    }

    /// <summary>
    /// One step of the failsafe build. Its TaskDefinition identifies which step it is; the numeric
    /// values of FailsafeMakeTaskDefinition name the steps but do not set the order in which they
    /// run.
    /// </summary>
    internal interface IFailsafeMakeTask
    {
        /// <summary>
        /// Identifies the step. Unknown (0) is the default value and is not a real step.
        /// </summary>
        FailsafeMakeTaskDefinition TaskDefinition { get; }

        /// <summary>
        /// Runs the step on the program, the plain trees and the coded tree. Later steps build on
        /// the coded tree as earlier steps left it, so their relative order matters. For example,
        /// the compile signatures for coded blocks (9) are computed before the Protect step (10)
        /// uses them.
        /// </summary>
        void Process(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees, ICodedTree codedTree);

        /// <summary>
        /// Supplies the delegate that Process runs, with the same three arguments as Process. It
        /// must be set before Process is called; the spelling of the name is part of the contract
        /// and callers depend on it.
        /// </summary>
        void Initilialize(Action<IFProgram, IEnumerable<IPlainTree>, ICodedTree> action);
    }
}
