using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// interface to internal gates.
    /// 
    /// Each IFLDInstruction used in a FLG net is represented by a IFLDInternalGate(aka gate).
    /// 
    /// 
    /// </summary>
    public interface IFLDInternalGate
    {
        #region get#properties

        /// <summary>
        /// This is the gate name that IFLDPartLibProxy.GetFLDInternalGate takes.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Gives access to TemplateVariables, which only apply when Flags includes
        /// HasVariablePinCount.
        /// </summary>
        IFLDInternalFamily Family
        {
            get;
        }

        /// <summary>
        /// Gets the graphic type of the gate. 
        /// 
        /// On this basis, 
        /// the pin layout(editable or static),
        /// the presentation(box, coil, contact)
        /// will be created.
        /// 
        /// Examples: UserBlockCall | LibCall | CoilLeaf | BoxLeaf
        /// 
        /// </summary>
        /// 
        string GateType
        {
            // A free-form string, not an enum, so comparisons must match the library spelling
            // exactly.
            get;
        }

        /// <summary>
        /// Describes the available compile commands for different targets and languanges.
        /// Mapping to MC7 commands, brivobexHints, libs etc.
        /// </summary>
        IEnumerable<IFLDInternalGateCommand> Commands { get; }

        #endregion

        #region get#set

        //Gets or sets Boolean flags regarding specific compilation behavior of the gate instance
        FLDInternalGateFlag Flags { get; set; }

        /// <summary>
        /// Only set by the part lib. Always returns an empty list for gates from the ACL library structure.
        /// </summary>
        IList<string> GateOnlyParameters { get; set; }

        /// <summary>
        /// Only set by the part lib. Always returns an empty list for gates from the ACL library structure.
        /// </summary>
        IList<IFLDInternalMappedParameter> MappedParameters { get; set; }


        /// <summary>
        /// Each entry pairs one FLDTarget with its flags and languages; a target with no entry has
        /// no support described.
        /// </summary>
        IList<IFLDTargetInfo> PLCArray
        {
            // Settable, so code that reads it should not cache the list across changes.
            get; set;
        }

        #endregion

        #region methods

        // Name of the wrapped internal gate
        string GateClassName
        {
            // Usually the same text as Name, but it names the wrapped gate class rather than the
            // displayed instruction.
            get;
        }

        //Returns true if autoMode is supported for the specified PLC and programming language
        bool IsAutoModeSupported(FLDTarget fldTarget, ProgrammingLanguage language);

        //Returns true if enabling/disabling of the enable output pin (ENO) is supported for the specified PLC and programming language
        bool IsEnoDeactivationSupported(FLDTarget fldTarget, ProgrammingLanguage language);

        // Determines whether the instruction is supported by the given PLC.
        bool TryGetFLDTarget(VELVOTROInfo target, out FLDTarget fldTarget);

        /// <summary>
        /// Gets the hardcoded FLDiagram line-out pin name.
        /// <remarks>
        /// To be used at own risk, name is not longer used as a string name in the model.
        /// Use this algorithm instead if you want to know if the given pin is a line-out or line-in pin:
        /// bool isLineOutPin = (GetPinInfo(pinIndex)).PinNumber == HardcodedLineOutPin.PinNumber || (GetPinInfo(pinIndex)).PinNumber == HardcodedLineInPin.PinNumber;
        /// </remarks>
        /// </summary>
        IFLDInternalPinInfo HardcodedLineOutPin
        {
            // Compare PinNumber, not PinName, because the name is no longer used in the model.
            get;
        }

        /// <summary>
        /// Gets the hardcoded FLDiagram line-in pin name.
        /// <remarks>
        /// To be used at own risk, name is not longer used as a string name in the model.
        /// Use this algorithm instead if you want to know if the given pin is a line-out or line-in pin:
        /// bool isLineOutPin = (GetPinInfo(pinIndex)).PinNumber == HardcodedLineOutPin.PinNumber || (GetPinInfo(pinIndex)).PinNumber == HardcodedLineInPin.PinNumber;
        /// </remarks>
        /// </summary>
        IFLDInternalPinInfo HardcodedLineInPin
        {
            // A pin counts as a line pin when its PinNumber equals the number of either
            // HardcodedLineOutPin or HardcodedLineInPin.
            get;
        }

        #endregion

        /// <summary>
        /// Returns the internal PLUS command to implicit convert the FLD box (e.g "ATT") to support later variant datatype usage.
        /// </summary>
        string PlusCompileOutPin { get; }

        /// <summary>
        /// Returns the internal PLUS command to support later variant datatype usage.
        /// </summary>
        string PlusCompilePin { get; }
    }

    /// <summary>
    /// One entry of IFLDInternalGate.Commands; FragmentType picks the rendering that the command
    /// belongs to.
    /// </summary>
    public interface IFLDInternalGateCommand
    {
        /// <summary>
        /// The graphic type of the gate.
        /// 
        /// Determines the expected rendering of the gate.
        /// 
        /// For instance: coil, call, box.
        /// 
        /// </summary>
        string FragmentType { get; }

        /// <summary>
        /// Gets the command(<c>MC7Command</c>) used for converting to statement list code.</summary>
        /// 
        /// <returns>The command.</returns>
        string Command { get; }

        /// <summary>
        /// Gets the negated command.
        /// </summary>
        string NegatedCommand { get; }
    }
}
