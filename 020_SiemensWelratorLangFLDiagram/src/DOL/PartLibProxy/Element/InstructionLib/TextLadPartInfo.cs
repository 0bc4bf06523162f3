/*
 * Answers questions about FLD parts during TextLad conversion: which pin a line enters and leaves,
 * whether a name counts as a gate, library instruction or special instruction, an instruction's
 * first parameter name, and the parent block's unit and namespace. Gate pin names come from a new
 * FLDPartLibProxy lookup after the part name is normalized to the GateTypeInternal spelling.
 * Operand and named pins come from a gate-library adapter built for the compile unit's PLC.
 * Instruction checks go through the compile unit's TextLad ident factory, and every ident or
 * instruction created here uses uId 1. Nothing is cached: each call repeats its lookups.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Diagnostics;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Interfaces;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.SPL;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Proxy;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl;
    using static Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl.FldGateLibAdapter;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Automation.DomainServices.ProgUnit;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;

    using TIdentOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

    internal class TextLadPartInfo : ITextLadPartInfo
    {
        /// <summary>
        /// Removed from exactly I_Contact and I_Coil by RemoveNegationPrefixIfPresent; its length
        /// of 2 is what Remove drops, leaving Contact and Coil.
        /// </summary>
        private const string c_NegationPrefix = "I_";

        private const string c_ClosedContect = "I_Contact";

        private const string c_ClosedCoil = "I_Coil";

        private const string c_Top = "TOP";

        private const string c_Bottom = "BOTTOM";

        private const string c_Operand = "operand";

        private const string c_NOK = "NOK";

        private const string c_NOTOK = "NOT_OK";

        /// <summary>
        /// Line pins used when no FLD gate is found for a part: en on the input side and eno on the
        /// output side.
        /// </summary>
        private const string c_DefaultInPin = "en";

        private const string c_DefaultOutPin = "eno";

        /// <summary>
        /// Together with the next three constants, this maps special instructions to fixed
        /// parameter names: GetError gives Error and GetErrorID gives ID, without any library
        /// lookup.
        /// </summary>
        public const string c_GetError = "GetError";

        public const string c_ErrorPin = "Error";

        public const string c_GetErrorID = "GetErrorID";

        public const string c_IDPin = "ID";

        public const string c_Not = "NOT";

        private readonly ICompileUnit m_CompileUnit;

        private static ICoreExtensionFacade m_CoreExtensionFacade = CoreExtensionFacade.Instance;

        /// <summary>
        /// Matched without case by IsInstructionCall, so these names count as instructions even
        /// when they have no gate or library element.
        /// </summary>
        private HashSet<string> specialInstructions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "nok",
            "Switch"
        };

        #region Constructors

        public TextLadPartInfo(ICompileUnit compileUnit)
        {
            this.m_CompileUnit = compileUnit;
        }

        #endregion

        /// <summary>
        /// Tries each source of the line-in pin in turn. NOT_OK gets an empty string. TOP, operand
        /// and BOTTOM map to operand pins. Any other pin name is matched without case against the
        /// named pins. After that comes the gate's hard-coded line-in pin, or en when there is no
        /// gate. Example: pin "bottom" with operand pins [A, B] returns B. A gate with no
        /// hard-coded line-in pin yields null.
        /// </summary>
        public string GetLineInPin(IPart part, string pin = "")
        {
            if (part.Name.Equals(c_NOTOK, StringComparison.OrdinalIgnoreCase))
            {
                // "NOT_OK" Is added to Parts for TextLad generation - adding a hard coded empty, since the part doesn't exist.
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(pin))
            {
                // If the service is null, both the operand and the named lookups return null, and
                // the gate fallback below decides the result.
                var partLibPinInstanceService = this.GetPartLibPinInstanceService(part.Name);
                var operandPin = this.GetOperandPin(pin, partLibPinInstanceService?.GetOperandPins());
                if (!string.IsNullOrEmpty(operandPin))
                {
                    return operandPin;
                }

                var namedPin = this.GetNamedPin(pin, partLibPinInstanceService?.GetNamedPins());
                if (!string.IsNullOrEmpty(namedPin))
                {
                    return namedPin;
                }
            }

            var fldGate = this.GetFLdGate(part);
            if (fldGate == null)
            {
                return c_DefaultInPin;
            }

            return fldGate.HardcodedLineInPin?.PinName;
        }

        /// <summary>
        /// A gate with no hard-coded line-out pin gives an empty string, which differs from the
        /// line-in side. No gate at all gives eno.
        /// </summary>
        public string GetLineOutPin(IPart part)
        {
            var fldGate = this.GetFLdGate(part);
            if (fldGate == null)
            {
                return c_DefaultOutPin;
            }

            if (fldGate.HardcodedLineOutPin == null)
            {
                return string.Empty;
            }
            
            return fldGate.HardcodedLineOutPin.PinName;
        }

        /// <summary>
        /// Creates an ident for the instance name with no scope hint and converts the ident's scope
        /// to the TextLad operand scope.
        /// </summary>
        public OperandsScope GetInstanceOperandScope(string instanceName)
        {
            var ident = this.GetIdent(instanceName);
            return TextLadNetworkCreationHelper.Instance.GetTextLadOperandScope(ident.Scope);
        }

        /// <summary>
        /// Check if part is already created as an instruction
        /// </summary>
        /// <param name="partName">Part name</param>
        /// <returns>return true if matching instruction name is found</returns>
        public bool IsInstructionCall(string partName)
        {
            // Only the exact, case-sensitive names I_Contact and I_Coil are reduced. Any other
            // name, including differently cased ones, is checked unchanged.
            partName = this.RemoveNegationPrefixIfPresent(partName);

            // The enum name check runs first, and when it matches it short-circuits the library
            // lookup and the special-name check.
            if (this.CheckGateType(partName) || this.IsValidInstruction(partName) || this.IsSpecialInstruction(partName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets old instruction name from new name
        /// </summary>
        /// <param name="input">Instruction new name</param>
        /// <returns>Instruction old name</returns>
        public string GetInstructionOldName(string input)
        {
            return InstructionNamesMapper.GetInstructionOldName(input);
        }

        /// <summary>
        /// Check if part is valid instruction
        /// </summary>
        /// <param name="partName">Part name</param>
        /// <returns>return true if matching instruction name is found</returns>
        public bool IsInstructionIdent(string partName)
        {
            // This is null when there is no factory, when the name has no library element, or when
            // the name is in the factory's special set. Only an ident in the Valid state returns
            // true.
            var instructionIdent = (TIdentOperand)this.CreateInstruction(partName);
            if (instructionIdent == null)
            {
                return false;
            }

            return instructionIdent.IdentState == IdentStates.Valid;
        }

        /// <summary>
        /// Gets call instruction first parameter name
        /// </summary>
        public string GetInstructionParameterName(string partName)
        {
            // GetError and GetErrorID are answered from constants before any library instruction
            // is created.
            var value = this.TrySpecialInstruction(partName);
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            var instruction = this.CreateInstruction(partName);
            // Returns the name of the first library parameter, or null if the instruction, its
            // parameter info or its first parameter is missing.
            return instruction?.LibraryParameterInfo?.ElementAtOrDefault(0)?.Name;
        }

        /// <summary>
        /// Checks whether instruction has library parameter info
        /// NOT is handled seperately, since the library contains no information about it.
        /// </summary>
        public bool IsInstructionWithLibParameterInfo(string partName)
        {
            var instruction = this.CreateInstruction(partName);
            // NOT always returns false. For any other instruction, the result is whether the
            // library lists at least one parameter, and missing parameter info counts as none.
            if (partName.Equals(c_Not, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (instruction == null)
            {
                return true;
            }

            var libraryParameterInfo = instruction.LibraryParameterInfo;
            if (libraryParameterInfo == null)
            {
                return false;
            }

            return libraryParameterInfo.Count() > 0;
        }

        /// <summary>
        /// Gets whether unit is not default unit
        /// </summary>
        public bool IsBlockInsideUnit()
        {
            // The parent block is cast to a business logic object to reach the core object on
            // which the unit service is looked up.
            var objectFrame = ((IBusinessLogicObject)this.m_CompileUnit.Parent).CoreObject;

            bool isBlockInUnit = false;

            var splUnitElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(objectFrame);
            ISplSwUnit unit = splUnitElement?.Unit;
            if (unit != null)
            {
                // A unit that exists but is the default unit counts as not being inside a unit,
                // the same as having no unit.
                isBlockInUnit = !unit.IsDefaultUnit;
            }

            return isBlockInUnit;
        }

        /// <summary>
        /// Gets Namespace of the part
        /// </summary>
        public string GetBlockNamespaceValue()
        {
            // Returns null when the block's core object has no IECPL object; otherwise returns the
            // value of its namespace service.
            var iecplObject = IecplUtilities.GetIECPLObject(((IBusinessLogicObject)this.m_CompileUnit.Parent).CoreObject);
            if (iecplObject == null)
            {
                return null;
            }

            var namespaceService = iecplObject.GetService<INamespaceEntity>();
            return namespaceService.Namespace;
        }

        private TIdentOperand GetIdent(string partName, OperandScope operandScope = OperandScope.None)
        {
            // Idents created here always get uId 1 and the given scope; a missing factory yields
            // null.
            return this.GetTextLadIdentFactory()?.CreateIdent(partName, 1, operandScope);
        }

        private ITextLadIdentFactory GetTextLadIdentFactory()
        {
            return TextLadIdentProvider.Instance.GetTextLadIdentFactory(this.m_CompileUnit);
        }

        private IFLDInternalGate GetFLdGate(IPart part)
        {
            // We set NOT_OK for NOK, to take the correct pin names.
            var normalizedName = part.Name.Equals(c_NOK, StringComparison.OrdinalIgnoreCase) ? c_NOTOK : part.Name;
            // On a case-insensitive match this returns the enum member's own spelling, so a
            // lower-case name still finds its gate. Unmatched names pass through unchanged.
            var gateType = this.GetGateType(normalizedName);

            // Each gate lookup creates a new proxy.
            IFLDPartLibProxy proxy = new FLDPartLibProxy();
            return proxy.GetFLDInternalGate(gateType);
        }

        private string GetGateType(string input)
        {
            foreach (GateTypeInternal value in Enum.GetValues(typeof(GateTypeInternal)))
            {
                if (string.Equals(value.ToString(), input, StringComparison.OrdinalIgnoreCase))
                {
                    return value.ToString();
                }
            }

            return input;
        }

        /// <summary>
        /// Uses the same case-insensitive enum scan as GetGateType, but reports only whether any
        /// member matched.
        /// </summary>
        private bool CheckGateType(string input)
        {
            foreach (GateTypeInternal value in Enum.GetValues(typeof(GateTypeInternal)))
            {
                if (string.Equals(value.ToString(), input, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private string RemoveNegationPrefixIfPresent(string partName)
        {
            if (partName == c_ClosedContect || partName == c_ClosedCoil)
            {
                return partName.Remove(0, c_NegationPrefix.Length);
            }

            return partName;
        }

        private IGetPartLibPinInstanceService GetPartLibPinInstanceService(string gateName)
        {
            // Each call builds a new adapter over the gate library, using the FLD language
            // converted to the block-handling form and the parent block's PLC.
            IServices adapter = new FldGateLibAdapterServices(Gates.GateLib.Instance, Model.Blocks.ProgrammingLanguage.FLD.ToBlockHandlingLanguage(), this.m_CompileUnit.Parent.PLC);
            var getPartLibPinInstanceService = adapter?.GetPartLibPinInstanceService(gateName);
            return getPartLibPinInstanceService;
        }

        private string GetOperandPin(string pin, IEnumerable<IPartLibPinInstance> operandPins)
        {
            // TOP and operand map to the first operand pin and BOTTOM to the second. With only one
            // operand pin, BOTTOM gives null. Other pin names fall through to the named-pin
            // search.
            if (operandPins != null && operandPins.Any())
            {
                if (string.Equals(pin, c_Top, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(pin, c_Operand, StringComparison.OrdinalIgnoreCase))
                {
                    return operandPins.ElementAtOrDefault(0)?.Name;
                }

                if (string.Equals(pin, c_Bottom, StringComparison.OrdinalIgnoreCase))
                {
                    return operandPins.ElementAtOrDefault(1)?.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the library's spelling of the first named pin that matches ignoring case, or
        /// null, so callers receive the pin name as the library writes it.
        /// </summary>
        private string GetNamedPin(string pin, IEnumerable<IPartLibPinInstance> namedPins)
        {
            if (namedPins == null)
            {
                return null;
            }

            // Caseless string comparison has been used because:
            // Since the parameter order of the Timer command BI command was changed in V14 to ST, BCD, QU, we must also change the
            // pin names du to the API.
            // BCD was written before as BCD_t, so must provide a caseless comparison
            return namedPins.FirstOrDefault(namedPin => string.Equals(pin, namedPin.Name, StringComparison.OrdinalIgnoreCase))?.Name;
        }

        private string TrySpecialInstruction(string partName)
        {
            if (partName.Equals(c_GetError, StringComparison.OrdinalIgnoreCase))
            {
                return c_ErrorPin;
            }

            if (partName.Equals(c_GetErrorID, StringComparison.OrdinalIgnoreCase))
            {
                return c_IDPin;
            }

            return null;
        }

        private bool IsValidInstruction(string instructionName)
        {
            var textLadFactory = this.GetTextLadIdentFactory();
            // A name is valid here whenever the PLC library has an element for it, even if
            // CreateInstruction would reject it as one of the factory's special names.
            return textLadFactory?.GetPLCLibraryElement(instructionName) != null;
        }

        private bool IsSpecialInstruction(string instructionName)
        {
            return this.specialInstructions.Contains(instructionName);
        }

        /// <summary>
        /// Returns null when the factory is missing or when the factory refuses the name.
        /// </summary>
        private IInstruction CreateInstruction(string partName)
        {
            var textLadFactory = this.GetTextLadIdentFactory();
            return textLadFactory?.CreateInstruction(partName, 1);
        }
    }
}
