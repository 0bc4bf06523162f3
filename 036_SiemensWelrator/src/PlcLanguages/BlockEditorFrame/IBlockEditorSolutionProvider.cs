using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Interface for a block editor solution
    /// 
    /// This solution is created by a solution builder (IBlockEditorSolutionBuilder).
    /// using the container of the IWorkingContext
    /// (This may be a central container or the container of a library)
    /// </summary>
    public interface IBlockEditorSolutionProvider
    {
        /// <summary>
        /// Raised when a button is pressed in the solution's editor.
        /// </summary>
        event EventHandler ButtonPressed;
        event ConfirmIntellisenseEventHandler ConfirmIntellisense;

        /// <summary>
        /// indicates whether the instanceObject of a db containing a structure gets resolved.
        /// <see cref="Siemens.Automation.UI.Controls.StructNavigationItem.EvaluateOmitStructure"/>
        /// </summary>
        bool OmitStructure { get; set; }
        /// <summary>
        /// Controls whether an extra entry is offered for arrays in autocompletion.
        /// </summary>
        bool ShowAdditionalArrayEntry { get; set; }

        /// <summary>
        /// Supplies the instruction lookup that the intellisense search uses.
        /// </summary>
        IInstructionService InstructionService { get; set; }
        IWorkingContext WorkingContext {get; set;}
        IPinTypeCollection PinTypes { get; }

        /// <summary>
        /// Provides the Reference block for the console diagram
        /// </summary>
        IIECPLObject ReferenceBlock { get; set; }

        /// <summary>
        /// Provides the Controller target of the IEC block
        /// </summary>
        ICoreObject ControllerTarget { get; set; }

        /// <summary>
        /// A list of custom replacement keywords
        /// </summary>
        IList<IIntellisenseKeyword> Keywords { get; set; }

        /// <summary>
        /// A list of additional custom autocompletion solutions
        /// Used by the intellisense editor for search
        /// </summary>
        IList<IAutoCompletionCustomSolution> CustomSolutions { get; set; }

        /// <summary>
        /// Indicates if search shall be limited to global GVL in GVL editor
        /// </summary>
        SearchKind KindOfSearch { get; set; }

        /// <summary>
        /// index of removable NamespaceProvider for Intellisense
        /// </summary>
        INamespaceProvider NamespaceProvider { get; set; }
    }
}
