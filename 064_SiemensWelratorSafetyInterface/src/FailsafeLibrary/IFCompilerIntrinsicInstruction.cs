using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Describes a compiler intrinsic: its macro data, propagations, wiring rules and identity.
    /// </summary>
    internal interface IFCompilerIntrinsicInstruction
    {
        ICompilerMacroInformation CompilerMacroInformation { get; }

        ICompiledMacro CompiledMacro { get; }

        IEnumerable<ICompilerMacroPropagation> Propagations { get; }

        /// <summary>
        /// Maps each parameter name to the wiring restriction that applies to it.
        /// </summary>
        Dictionary<string, WiringRestrictionsEnum> ParameterWiringRestrictions { get; }

        /// <summary>
        /// Flags of the compiled macro, the counterpart of BlockFlags for intrinsics.
        /// </summary>
        MacroFlags Flags { get; }

        /// <summary>
        /// Gets the unique guid to identify the compiler version.
        /// This guid is only needed during compiling and is a private part of the compiler.
        /// </summary>
        Guid BlockVersionGuid { get; }

        /// <summary>
        /// Gets the functional signature for the F-FUB.
        /// </summary>
        int FunctionalSignature { get; }

        /// <summary>
        /// Gets the display name of the instruction.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the name of the block
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a dictionary containing the connectors of the block.
        /// The key is the descriptive name of the member (for example 'AK_In').
        /// The value is the member that contains all informations of the block connection.
        /// </summary>
        IContainedMembersBase<IInterfaceMember> Interface { get; }

        /// <summary>
        /// Gets the cpu context
        /// </summary>
        IFCpu FCpu { get; }

    }
}
