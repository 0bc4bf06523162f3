namespace Siemens.Welrator.Safety.Compiler.Plus.Determination
{
    /// <summary>
    /// State object to handle the communication between the individual compile determiner
    /// </summary>
    internal interface ICompileDeterminationContext
    {
        /// <summary>
        /// Indicates if compilation is disabled (CompileCommon.NeedsCompile / KnowHow.NeedsCompile)
        /// </summary>
        bool HasCompileTurnedOff { get; }

        /// <summary>
        /// Indicates if at least one program is selected for compilation
        /// </summary>
        bool HasProgramSelected { get; }

        /// <summary>
        /// Indicates if blocks are part of the selected programs
        /// </summary>
        bool HasFBlocksSelected { get; }

        /// <summary>
        /// Indicates if the PLUS compile is selected inside the IxsaLor
        /// </summary>
        bool HasUserSelectedDelta { get; }

        /// <summary>
        /// Indicates if the F-functionality is active
        /// </summary>
        bool IsFailsafeActivated { get; }

        /// <summary>
        /// Indicates that the compile context indicates type creation compile
        /// </summary>
        bool AttributeCompile4TypeCreationIsSelected { get; }

        /// <summary>
        /// Indicates that the compile context has the Compile4Khp attribute selected
        /// </summary>
        bool AttributeCompile4KhpIsSelected { get; }

        /// <summary>
        /// Indicates that the current kind of compilation is performing a special export (SPL)
        /// </summary>
        bool IsInternalSplExportProgramCompileActive { get; }

        /// <summary>
        /// Indicates that the fast commissioning is activated
        /// </summary>
        bool IsFastCommissioningSetToFast { get; }
    }
}
