using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    /// <summary>
    /// Context for collecting signatures out of interfaces.
    /// </summary>
    internal interface IInterfaceCollectorContext
    {
        /// <summary>
        /// Gets teh code block expectation kind to create from an interface member.
        /// </summary>
        CodeBlockExpectationKind ExpectationKind { get; }

        /// <summary>
        /// Gets the parent block context of the expectation source.
        /// </summary>
        IInstructionBlock InstructionBlock { get; }

        /// <summary>
        /// The section magic is happening at
        /// </summary>
        Welrator.Lang.BlockInterface.DOLExternal.Section CurrentSection { get; }
        /// <summary>
        /// Section from before any remapping; it may differ from CurrentSection.
        /// </summary>
        Welrator.Lang.BlockInterface.DOLExternal.Section OriginalSection { get; }

        /// <summary>
        /// Settable, so one context can be reused while moving across interface members.
        /// </summary>
        ICompileInterfaceMember InterfaceMember { get; set; }

        /// <summary>
        /// Guideline that governs how the coded interface is handled.
        /// </summary>
        ICodedInterfaceGuideline InterfaceGuideline { get; }

        /// <summary>
        /// Get the param type version of current context
        /// </summary>
        string CodedBlockParameterHandlingVersion { get; }
        /// <summary>
        /// Gets half of a the jump label correction signature.
        /// </summary>
        string JumpLabelCorrectionVersion { get; }

        /// <summary>
        /// Version strings that feed into the signature; a change in any of them changes the
        /// signature produced.
        /// </summary>
        string PropagationHandlingVersion { get; }

        /// <summary>
        /// Version of the safety system that is included in the signature.
        /// </summary>
        string SafetySystemVersion { get; }

        /// <summary>
        /// True when a BI signature must be collected for this context.
        /// </summary>
        bool NeedsBI { get; }

        /// <summary>
        /// Instance signature of the call context being processed.
        /// </summary>
        string GetInstanceSignature { get; }

        /// <summary>
        /// Data members of the block that belong to this collection context.
        /// </summary>
        System.Collections.Generic.IEnumerable<ICompileInterfaceMember> BlockDataMembersOfCollectionContext { get; }
    }

}
