using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

namespace Siemens.Welrator.PlcLanguages.Services.AutoCompletion
{   
    /// <summary>
    /// Additional options used by the auto-completion service.
    /// </summary>
    public interface IAutoCompletionAdditionalOptions
    {
        /// <summary>
        /// Alternative instruction service, e.g. to get all instructions and not only futures instructions.
        /// </summary>
        IInstructionService InstructionService { get; set; }

        /// <summary>
        /// Settable like the other additional options, so each support instance, including one made
        /// by Clone, can carry its own value without changing the others.
        /// </summary>
        bool OmitStructure { get; set; }

        /// <summary>
        /// The structured literal array configuration hides the entry in Language1 tags, but is necessary on BRIVOBEX tags.
        /// </summary>
        bool ShowAdditionalArrayEntry { get; set; }
        
        /// <summary>
        /// The section to be used exclusively
        /// </summary>
        InterfaceSection LocalSection { get; set; }
    }

    /// <summary>
    /// Defines type of interface section.
    /// </summary>
    public enum InterfaceSection
    {
        /// <summary>
        /// All sections of the interface should be offered.
        /// </summary>
        All,
        
        /// <summary>
        /// Only in and in-out variables are of interest.
        /// </summary>
        OnlyInOut,

        /// <summary>
        /// T Only static variables are of interest.
        /// </summary>
        OnlyStatic,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        InOut = 3,
        OldLocalSection = 4,
        OldSectionsWithStatic = 5,
        Static = 6,
    }
}
