using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Proxy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using OperandsScope = Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects.OperandsScope;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib
{
    /// <summary>
    /// Data to represent the current FLD part
    /// </summary>
    internal class TextFldPartInfo : ITextFldPartInfo
    {
        /// <summary>
        /// The compile unit that owns the part
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;

        /// <summary>
        /// The part lib proxy
        /// </summary>
        private readonly IFLDPartLibProxy m_PartLibProxy;

        /// <summary>
        /// The instruction name precursor for lad codes
        /// </summary>
        private const string c_NegationPrefix = "I_";

        /// <summary>
        /// Closed contact name
        /// </summary>
        private const string c_ClosedContect = "I_Contact";

        /// <summary>
        /// Closed coil name
        /// </summary>
        private const string c_ClosedCoil = "I_Coil";

        /// <summary>
        /// Top pin
        /// </summary>
        private const string c_Top = "TOP";

        /// <summary>
        /// Bottom pin
        /// </summary>
        private const string c_Bottom = "BOTTOM";

        /// <summary>
        /// Operand
        /// </summary>
        private const string c_Operand = "operand";

        /// <summary>
        /// no ok instruction
        /// </summary>
        private const string c_NOK = "NOK";

        /// <summary>
        /// nnot ok instruction
        /// </summary>
        private const string c_NOTOK = "NOT_OK";

        /// <summary>
        /// Default inpin
        /// </summary>
        private const string c_DefaultInPin = "en";

        /// <summary>
        /// Default outpin
        /// </summary>
        private const string c_DefaultOutPin = "eno";

        /// <summary>
        /// Get error TIA instruction
        /// </summary>
        public const string c_GetError = "GetError";

        /// <summary>
        /// Error pin
        /// </summary>
        public const string c_ErrorPin = "Error";

        /// <summary>
        /// Get Error ID TIA instruction
        /// </summary>
        public const string c_GetErrorID = "GetErrorID";

        /// <summary>
        /// Error ID pin
        /// </summary>
        public const string c_IDPin = "ID";

        /// <summary>
        /// Name of the not instruction
        /// </summary>
        public const string c_Not = "NOT";

        private const string AGate = "A";

        private const string TypeClassNotChosen = "???";

        private const string c_ReturnTrue = "ReturnTrue";

        private const string c_ReturnFalse = "ReturnFalse";

        /// <summary>
        /// A defined list of special instructions that doesn't found in instruction Lib 
        /// </summary>
        private HashSet<string> specialInstructions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "nok",
                "Switch"
            };
        /// <summary>
        /// ICore extension facade
        /// </summary>
        private static ICoreExtensionFacade m_CoreExtensionFacade = PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance;

        /// <summary>
        /// Represents special case instructions where the line-out pin differs from the standard.
        /// Keyed by instruction name with the precise mapped parameter.
        /// </summary>
        private readonly Dictionary<string, string> SpecialCounterLineOutPins =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "CTU", "q" },
                { "CTD", "q" }
            };

        /// <summary>
        /// Initialize a new instance of the TextFldPartInfo class.
        /// </summary>
        /// <param name="compileUnit">The compile unit that owns the part.</param>
        public TextFldPartInfo(ICompileUnit compileUnit)
        {
            // Initialize required properties
            m_CompileUnit = compileUnit;
            m_PartLibProxy = new Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Proxy.FLDPartLibProxy();
        }

        /// <summary>
        /// Get the part left-side line insertion pin
        /// </summary>
        /// <param name="part">The part object</param>
        /// <param name="pin">The pin name</param>
        /// <returns></returns>
        public string GetLineInPin(IPart part, string pin = "")
        {
            // NOT_OK takes no line from the left, so it returns an empty pin name before any pin
            // lookup.
            if (part.Name.Equals(c_NOTOK, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            // An explicit pin name is resolved against the part's own pins first; the gate's
            // hard-coded line-in pin is used only when no pin is given or nothing matches.
            if (!string.IsNullOrEmpty(pin))
            {
                IGetPartLibPinInstanceService lPartLibPinInstanceService = GetPartLibPinInstanceService(part.Name);

                // Operand pins are tried before named pins, so "TOP", "BOTTOM" or "operand" map to
                // an operand position even when a named pin has the same name.
                string lOperandPin = GetOperandPin(pin, lPartLibPinInstanceService?.GetOperandPins());
                if (!string.IsNullOrEmpty(lOperandPin))
                {
                    return lOperandPin;
                }

                string lNamedPin = GetNamedPin(pin, lPartLibPinInstanceService?.GetNamedPins());
                if (!string.IsNullOrEmpty(lNamedPin))
                {
                    return lNamedPin;
                }
            }

            // A part that is not a known gate falls back to the default "en" pin.
            IFLDInternalGate fLdInternalGate = GetFLdGate(part.Name);

            if (fLdInternalGate == null)
            {
                return c_DefaultInPin;
            }

            // A gate whose HardcodedLineInPin is null yields null here, not the default "en", so
            // callers must tell a gate with no line-in pin apart from an unknown part.
            return fLdInternalGate.HardcodedLineInPin?.PinName;
        }

        /// <summary>
        /// Get the part right-side line insertion pin
        /// </summary>
        /// <param name="part">The part object</param>
        /// <returns>The value of the right side line pin</returns>
        public string GetLineOutPin(IPart part)
        {
            string instructionName = part.Name;
            string mappedOutPin;

            // CTU and CTD are answered from the fixed table before any gate lookup, so their
            // line-out pin is always "q" whatever the gate library reports.
            if (SpecialCounterLineOutPins.TryGetValue(instructionName, out mappedOutPin))
            {
                return mappedOutPin;
            }

            IFLDInternalGate fLdInternalGate = GetFLdGate(instructionName);

            // An unknown part gets "eno", but a known gate without a hard-coded line-out pin gets
            // an empty string, which means no right-side line.
            if (fLdInternalGate == null)
            {
                return c_DefaultOutPin;
            }

            if (fLdInternalGate.HardcodedLineOutPin == null)
            {
                return string.Empty;
            }

            return fLdInternalGate.HardcodedLineOutPin.PinName;
        }

        /// <summary>
        /// Get the instance's operand scope
        /// </summary>
        /// <param name="instanceName">The instance name</param>
        /// <returns>The operand scope</returns>
        public OperandsScope GetInstanceOperandScope(string instanceName)
        {
            // Get instance ident
            IIdent instanceIdent = GetIdent(instanceName);

            // Throws if no ident factory is available, because GetIdent then returns null and its
            // Scope is read without a check.
            return TextFldNetworkCreationHelper.Instance.GetTextLadOperandScope(instanceIdent.Scope);
        }

        /// <summary>
        /// A function to identify whether a given partName is an instruction or not.
        /// </summary>
        /// <param name="partName"></param>
        /// <returns></returns>
        public bool IsInstructionCall(string partName)
        {
            // Only the exact names "I_Contact" and "I_Coil" are stripped, so they are checked as
            // "Contact" and "Coil"; other names starting with "I_" are kept as they are.
            partName = RemoveNegationPrefixIfPresent(partName);
            // Gate names are checked first and the ident library lookup second; "nok" and "Switch"
            // are accepted last because neither is found in the instruction library.
            if (CheckGateType(partName) || IsValidInstruction(partName) || IsSpecialInstruction(partName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get instruction name from the mapper
        /// </summary>
        /// <param name="input">The target input</param>
        /// <returns></returns>
        public string GetInstructionOldName(string input)
        {
            return InstructionNamesMapper.GetInstructionOldName(input);
        }

        /// <summary>
        /// Get the new instruction name from the mapper
        /// </summary>
        /// <param name="input">The target input</param>
        /// <returns>The new name of the instruction</returns>
        public string GetInstructionNewName(string input)
        {
            return InstructionNamesMapper.GetInstructionNewName(input);
        }

        /// <summary>
        /// Get the instruction's old parameter name from the mapper
        /// </summary>
        /// <param name="input">The target input</param>
        /// <param name="param">The new parameter name</param>
        /// <returns>The old parameter name</returns>
        public string GetInstructionOldParameterName(string input, string param)
        {
            // When no mapping is found for the instruction or the parameter, the given name is
            // returned unchanged, so the method always returns a name.
            string lParameterName = InstructionParametersMapper.Instance.GetInstructionParameters(input)?.GetOldParameterName(param);

            if (string.IsNullOrEmpty(lParameterName))
            {
                return param;
            }
            return lParameterName;
        }

        /// <summary>
        /// Check whether the instruction call has a defined ident
        /// </summary>
        /// <param name="partName">The current part's name</param>
        /// <returns>True or false</returns>
        public bool IsInstructionIdent(string partName)
        {
            // The cast requires the created instruction to also implement IIdent; a null
            // instruction passes the cast and is handled below.
            IIdent lInstructionIdent = (IIdent)CreateInstruction(partName);

            if (lInstructionIdent == null)
            {
                return false;
            }

            return lInstructionIdent.IdentState == IdentStates.DefinedIdent;
        }

        /// <summary>
        /// Retrieve instruction's library parameter name
        /// </summary>
        /// <param name="partName">The current part's name</param>
        /// <returns>The name</returns>
        public string GetInstructionParameterName(string partName)
        {
            // GetError and GetErrorID have fixed parameter names that are returned without
            // creating an instruction.
            string lSpecialInstructionParameterName = TrySpecialInstruction(partName);
            if (!string.IsNullOrEmpty(lSpecialInstructionParameterName))
            {
                return lSpecialInstructionParameterName;
            }

            IInstruction lInstruction = CreateInstruction(partName);

            if (lInstruction == null)
            {
                return null;
            }

            var lLibraryParameterInfo = lInstruction.LibraryParameterInfo;

            if (lLibraryParameterInfo == null)
            {
                return null;
            }

            // Only the first library parameter is returned, or null when the list is empty.
            return lLibraryParameterInfo.ElementAtOrDefault(0)?.Name;
        }

        /// <summary>
        /// Check if instructionName has a parameter except "NOT", gate A that returns TRUE or gate A that returns FALSE
        /// </summary>
        /// <param name="partName">The current part's name</param>
        /// <returns>True or false</returns>
        public bool IsInstructionWithLibParameterInfo(string partName)
        {
            // The instruction is created before the name check even though NOT, A, ReturnTrue and
            // ReturnFalse return false without using it.
            IInstruction lInstruction = CreateInstruction(partName);

            if (IsInstructionWithEmptyParameter(partName))
            {
                return false;
            }

            // A part that cannot be created as an instruction counts as having parameters, while
            // an instruction with null parameter info does not.
            if (lInstruction == null)
            {
                return true;
            }

            var lLibraryParameterInfo = lInstruction.LibraryParameterInfo;

            if (lLibraryParameterInfo == null)
            {
                return false;
            }

            return lLibraryParameterInfo.Count() > 0;
        }

        /// <summary>
        /// Determines if the current block is inside a unit
        /// </summary>
        /// <returns>True or false</returns>
        public bool IsBlockInsideUnit()
        {
            // Requires the compile unit's parent to be a business logic object; any other parent
            // type throws here.
            ICoreObject lCompileUnitCoreObject = ((IBusinessLogicObject)m_CompileUnit.Parent).CoreObject;

            bool lIsBlockInsideUnit = false;
            var lSplSwUnit = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(lCompileUnitCoreObject)?.Unit;
            if (lSplSwUnit != null)
            {
                // A block that belongs to the default unit counts as not being inside a unit, the
                // same as a block with no unit.
                lIsBlockInsideUnit = !lSplSwUnit.IsDefaultUnit;
            }

            return lIsBlockInsideUnit;
        }

        /// <summary>
        /// Get Namespace value for block
        /// </summary>
        /// <returns>The namespace value</returns>
        public string GetBlockNamespaceValue()
        {
            IIECPLObject lIECPLObject = IecplUtilities.GetIECPLObject(((IBusinessLogicObject)m_CompileUnit.Parent).CoreObject);

            if (lIECPLObject == null)
            {
                return null;
            }

            INamespaceEntity lINamespaceEntity = lIECPLObject.GetService<INamespaceEntity>();

            // Assumes every IECPL object provides a namespace entity service; there is no null
            // check on it.
            return lINamespaceEntity.Namespace;
        }

        /// <summary>
        /// Retrieves template parameter information for fld API calls.
        /// First attempts to use instruction ident information, then falls back to gate API.
        /// </summary>
        /// <param name="currentPartName">The current part name</param>
        /// <param name="mappedTemplateTypes">Already mapped template types from pin types</param>
        /// <returns>List of template parameter information, or empty list if not available</returns>
        public IList<ITextFldTemplateParameterInfo> GetFldTemplateParameterInfo(
            string currentPartName,
            IList<ITemplateType> mappedTemplateTypes)
        {
            // Method 1: Try to get template information from API ident of the instruction
            var identTemplateInfo = CreateTemplateParameterInfoFromInstructionIdent(currentPartName, mappedTemplateTypes);

            // If we got valid template information from the ident, return it
            if (HasValidTemplateParameterInfo(identTemplateInfo))
            {
                // Ident data is preferred, and the gate is used only when the ident gives no
                // entries at all, not when it gives some.
                return identTemplateInfo;
            }

            // Method 2: Fallback to gate information from the ident
            return CreateTemplateParameterInfoFromGate(currentPartName, mappedTemplateTypes);
        }

        /// <summary>
        /// Checks if ENO deactivation is supported for the specified part.
        /// </summary>
        /// <param name="partName">The name of the part to check.</param>
        /// <returns>True if ENO deactivation is supported; otherwise, false.</returns>
        public bool IsEnoDeactivationSupported(string partName)
        {
            bool isSupported = false;

            // Retrieve the gate associated with the part name
            IFLDInternalGate gate = GetFLdGate(partName);

            // If the gate is not null, check for ENO deactivation support
            if (gate != null)
            {
                // The result of TryGetFLDTarget is ignored, so on failure the out value is passed
                // on as it is.
                gate.TryGetFLDTarget(m_CompileUnit?.Parent?.PLC, out var fLDTarget);

                isSupported = gate.IsEnoDeactivationSupported(fLDTarget, m_CompileUnit.ProgrammingLanguage);
            }

            // Return the result
            return isSupported;
        }
        /// <summary>
        /// Creates template parameter information from gate API.
        /// </summary>
        private IList<ITextFldTemplateParameterInfo> CreateTemplateParameterInfoFromGate(
            string currentPartName,
            IList<ITemplateType> mappedTemplateTypes)
        {
            var templateParameters = new List<ITextFldTemplateParameterInfo>();
            IFLDInternalGate gate = GetFLdGate(currentPartName);

            // Validate gate and template variables
            var templateVariables = gate?.Family?.TemplateVariables;
            // A null gate, a gate with no family, or one with no template variables all give an
            // empty list.
            if (templateVariables == null || templateVariables.Length == 0)
            {
                return templateParameters;
            }

            // Validate mapped template types
            if (!AreMappedTemplateTypesValid(mappedTemplateTypes, templateVariables))
            {
                return templateParameters;
            }

            // Process template variables from gate
            for (int typeOpdNumber = 0; typeOpdNumber < templateVariables.Length; typeOpdNumber++)
            {
                var templateVariable = templateVariables[typeOpdNumber];
                
                // Template variables already fixed by pin types are skipped, so only the remaining
                // type templates are listed.
                if (IsTypeTemplate(templateVariable) && !IsTemplateTypeMapped(templateVariable.Name, mappedTemplateTypes))
                {
                    var gateTypeInternal = ParseGateTypeInternal(gate.GateType);
                    // The loop index is used as the operand number, so the variable order must
                    // match the gate's operand order.
                    string templateValue = GetTemplateValueFromGate(gateTypeInternal, typeOpdNumber);
                    templateParameters.Add(
                        new TextFldTemplateParamaterInfo(templateVariable.Name, templateValue));
                }
            }

            return templateParameters;
        }

        /// <summary>
        /// Creates template parameter information from instruction ident.
        /// </summary>
        private IList<ITextFldTemplateParameterInfo> CreateTemplateParameterInfoFromInstructionIdent(
            string currentPartName,
            IList<ITemplateType> mappedTemplateTypes)
        {
            var templateParameters = new List<ITextFldTemplateParameterInfo>();
            
            // Get instruction ident
            IInstruction instructionIdent = CreateInstruction(currentPartName);

            // Validate instruction and template parameters
            var instructionTemplateParameters = instructionIdent?.TemplateParameterInfo;
            if (instructionTemplateParameters == null || instructionTemplateParameters.Length == 0)
            {
                return templateParameters;
            }

            // Validate mapped template types
            if (!AreMappedTemplateTypesValid(mappedTemplateTypes, instructionTemplateParameters))
            {
                return templateParameters;
            }

            // Process template parameters from instruction
            foreach (TemplateParameter templateParameter in instructionTemplateParameters)
            {
                if (IsTypeTemplate(templateParameter) && !IsTemplateTypeMapped(templateParameter.Name, mappedTemplateTypes))
                {
                    // Types come from the IECPL library namespace only.
                    IList<ISplSwType> templateParameterTypes = GetTemplateParameterTypes(instructionIdent, templateParameter.Name);

                    // Check if the instruction's ident has a template parameter with a single possible Type or two possible Types
                    if (HasValidTypes(templateParameterTypes))
                    {
                        ITextFldTemplateParameterInfo parameterInfo = CreateParameterInfo(templateParameter.Name, templateParameterTypes);
                        if (parameterInfo != null)
                        {
                            templateParameters.Add(parameterInfo);
                        }
                    }
                }
            }

            return templateParameters;
        }

        /// <summary>
        /// Checks if a template type is already mapped from pin types.
        /// </summary>
        private bool IsTemplateTypeMapped(string templateName, IList<ITemplateType> mappedTemplateTypes)
        {
            if (mappedTemplateTypes == null || mappedTemplateTypes.Count == 0)
            {
                return false;
            }

            // Names are compared without regard to case, matching the other template name checks.
            return mappedTemplateTypes.Any(t => t.Name.Equals(templateName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Validates that mapped template types are subset of valid template parameters.
        /// </summary>
        private bool AreMappedTemplateTypesValid(
            IList<ITemplateType> mappedTemplateTypes,
            TemplateParameter[] validTemplateParameters)
        {
            if (mappedTemplateTypes == null || mappedTemplateTypes.Count == 0)
            {
                // No mapped types means there is nothing to contradict, so the mapping counts as
                // valid.
                return true;
            }

            var validNames = validTemplateParameters.Select(tp => tp.Name)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            return mappedTemplateTypes.All(mt => validNames.Contains(mt.Name));
        }

        /// <summary>
        /// Gets template value from gate internal type.
        /// </summary>
        private string GetTemplateValueFromGate(
        GateTypeInternal gateTypeInternal,
            int typeOpdNumber)
        {
            var allowedTypes = IdentInfoForSyntaxCheck.GetAllowedTypesForGate(
                gateTypeInternal,
                typeOpdNumber,
                IsPlusPLC());

            // A type is chosen only when exactly one is allowed; none or several give "???".
            if (allowedTypes?.Count == 1)
            {
                return allowedTypes[0].ToString();
            }

            return TypeClassNotChosen;
        }

        /// <summary>
        /// Checks if the current PLC is a plus PLC.
        /// </summary>
        private bool IsPlusPLC()
        {
            // Throws if the compile unit has no parent or no PLC.
            return m_CompileUnit.Parent.PLC.IsPlusPLC;
        }

        /// <summary>
        /// Get part's ident instance
        /// </summary>
        /// <param name="partName">The part name</param>
        /// <param name="operandScope">The operand's scope</param>
        /// <returns>The ident</returns>
        private IIdent GetIdent(string partName, OperandScope operandScope = OperandScope.Literal)
        {
            ITextFldIdentFactory lFactory = GetTextFldIdentFactory();

            if (lFactory == null)
            {
                return null;
            }

            // Parts are always created as idents with UId 1.
            return lFactory.CreateIdent(partName, uId: 1, operandScope);
        }

        /// <summary>
        /// Get information about the target part
        /// </summary>
        /// <returns>The information about the target part</returns>
        private ITextFldIdentFactory GetTextFldIdentFactory()
        {
            return TextFldIdentProvider.Instance.GetTextFldIdentFactory(m_CompileUnit);
        }

        /// <summary>
        /// Get the gate function based on object name
        /// </summary>
        /// <param name="partName">The gate name</param>
        /// <returns>The information of the functions</returns>
        private IFLDInternalGate GetFLdGate(string partName)
        {
            // NOK is an alias of NOT_OK and is looked up under that name.
            partName = partName.Equals(c_NOK, StringComparison.OrdinalIgnoreCase) ? c_NOTOK : partName;

            GateTypeInternal gateType = GetGateType(partName);

            // Names that match a gate enum member are passed in the enum's own spelling, so "and"
            // and "AND" find the same gate; other names are passed through as given.
            string gateTypeString = gateType == GateTypeInternal.Undef ? partName : gateType.ToString();

            return m_PartLibProxy.GetFLDInternalGate(gateTypeString);
        }
        /// <summary>
        /// Retrieves the gate type whose name matches the input.
        /// </summary>
        /// <returns>The matching gate type, or Undef if none matches</returns>
        private GateTypeInternal GetGateType(string input)
        {
            // Matching ignores case; the first enum member whose name matches is returned.
            foreach (GateTypeInternal gateType in Enum.GetValues(typeof(GateTypeInternal)))
            {
                if (string.Equals(gateType.ToString(), input, StringComparison.OrdinalIgnoreCase))
                {
                    return gateType;
                }
            }
            return GateTypeInternal.Undef;
        }

        /// <summary>
        /// Check if a given string matches a valid gate type.
        /// </summary>
        /// <param name="input">The string to check</param>
        /// <returns>True, if the string matches a valid gate type; otherwise, false.</returns>
        private bool CheckGateType(string input)
        {
            // Same case-insensitive match as GetGateType, but the result is a flag.
            foreach (GateTypeInternal gateType in Enum.GetValues(typeof(GateTypeInternal)))
            {
                if (string.Equals(gateType.ToString(), input, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Remove the negation prefix from the input string.
        /// </summary>
        /// <param name="partName">The part name string</param>
        /// <returns>The modified or unchanged input string</returns>
        private string RemoveNegationPrefixIfPresent(string partName)
        {
            // Exact, case-sensitive comparison, so "i_contact" is not stripped.
            if (partName == c_ClosedContect || partName == c_ClosedCoil)
            {
                // Removes the two-character "I_" prefix, e.g. "I_Coil" becomes "Coil".
                return partName.Remove(0, c_NegationPrefix.Length);
            }
            return partName;
        }

        /// <summary>
        /// Get partlib pin instance service
        /// </summary>
        /// <param name="gateName"> The element name that is used to provide an access partlib pin instance service </param>
        /// <returns> A built partlib pin instance service </returns>
        private IGetPartLibPinInstanceService GetPartLibPinInstanceService(string gateName)
        {
            // A new adapter is built for each call, using the compile unit's current programming
            // language and PLC.
            FldGateLibAdapter.IServices lFldGateLibAdapterServices = new FldGateLibAdapterServices(Siemens.Welrator.Lang.FLDiagram.DOL.Gates.GateLib.Instance, m_CompileUnit.ProgrammingLanguage, m_CompileUnit.Parent.PLC);
            return lFldGateLibAdapterServices.GetPartLibPinInstanceService(gateName);
        }

        /// <summary>
        /// Function to check if pin is named pin or operand pin, returns the name correspondingly.
        /// </summary>
        /// <param name="pin">Pin</param>
        /// <param name="operandPins">Operand Pins</param>
        /// <returns>Returns the matched Operand name</returns>
        private string GetOperandPin(string pin, IEnumerable<IPartLibPinInstance> operandPins)
        {
            // Without operand pins this gives null, so the caller moves on to named pins.
            if (operandPins != null && operandPins.Any())
            {
                if (string.Equals(pin, c_Top, StringComparison.OrdinalIgnoreCase) || string.Equals(pin, c_Operand, StringComparison.OrdinalIgnoreCase))
                {
                    // "TOP" and "operand" both take the first operand pin and "BOTTOM" takes the
                    // second; a missing second pin gives null.
                    return operandPins.ElementAtOrDefault(0)?.Name;
                }
                else if (string.Equals(pin, c_Bottom, StringComparison.OrdinalIgnoreCase))
                {
                    return operandPins.ElementAtOrDefault(1)?.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// Function to check if pin is named pin
        /// </summary>
        /// <param name="pin">Pin</param>
        /// <param name="namedPins">Named Pins</param>
        /// <returns>Returns the matched Named pin's name</returns>
        private string GetNamedPin(string pin, IEnumerable<IPartLibPinInstance> namedPins)
        {
            return namedPins?.FirstOrDefault(namedPin => string.Equals(pin, namedPin.Name, StringComparison.OrdinalIgnoreCase))?.Name;
        }

        /// <summary>
        /// Check and get special instruction's parameter name
        /// </summary>
        /// <param name="partName">The instruction name</param>
        /// <returns>The special parameter name</returns>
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

        /// <summary>
        /// Check part is an instruction call or not
        /// </summary>
        /// <param name="instructionName">The name of the instrunction</param>
        /// <returns>True or false</returns>
        private bool IsValidInstruction(string instructionName)
        {
            // No element version is passed here, so the library element is looked up regardless of
            // version.
            return GetTextFldIdentFactory()?.GetPLCLibraryElement(instructionName) != null;
        }

        /// <summary>
        /// Check whether the given instructionName is a special instruction name.
        /// </summary>
        /// <param name="instructionName">Instruction name.</param>
        /// <returns>True if the given instruction name is a special instruction name, False otherwise.</returns>
        private bool IsSpecialInstruction(string instructionName)
        {
            return specialInstructions.Contains(instructionName);
        }

        /// <summary>
        /// Create a new istruction instance if the name and target matches
        /// </summary>
        /// <param name="partName">The name of the instruction</param>
        /// <returns>The instruction instance</returns>
        private IInstruction CreateInstruction(string partName)
        {
            ITextFldIdentFactory textFldIdentFactory = GetTextFldIdentFactory();

            if (textFldIdentFactory == null)
            {
                return null;
            }

            return textFldIdentFactory.CreateInstruction(partName, uId: 1);
        }

        /// <summary>
        /// This method checks if the given instruction name is not or a A Gate instruction name. 
        /// As if it is such instruction, there is no library parameter information for it.
        /// </summary>
        /// <param name="partName">The instruction name</param>
        /// <returns>True if the given instruction name is NOT, A, ReturnTrue or ReturnFalse, false otherwise.</returns>
        private bool IsInstructionWithEmptyParameter(string partName)
        {
            return partName.Equals(c_Not, StringComparison.OrdinalIgnoreCase)
            || partName.Equals(AGate, StringComparison.OrdinalIgnoreCase)
            || partName.Equals(c_ReturnTrue, StringComparison.OrdinalIgnoreCase)
            || partName.Equals(c_ReturnFalse, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks if the ITextFldTemplateParameterInfo collection holds any entries.
        /// </summary>
        /// <param name="info">The ITextFldTemplateParameterInfo collection</param>
        private bool HasValidTemplateParameterInfo(IList<ITextFldTemplateParameterInfo> info)
        {
            return info != null && info.Count > 0;
        }

        /// <summary>
        /// Checks if the template parameter is a Type template.
        /// </summary>
        /// <param name="template">The template parameter to check.</param>
        /// <returns>True if the template is a Type template; otherwise, false.</returns>
        private bool IsTypeTemplate(TemplateParameter template)
        {
            return template.Type == TemplateType.Type;
        }

        /// <summary>
        /// Gets the types associated with a template parameter name from an instruction.
        /// </summary>
        /// <param name="instruction">The instruction containing the template parameter.</param>
        /// <param name="templateName">The name of the template parameter.</param>
        /// <returns>List of ISplSwType representing the types capability of the template parameter.</returns>
        private IList<ISplSwType> GetTemplateParameterTypes(IInstruction instruction, string templateName)
        {
            return instruction.LibraryElementServices?.GetTemplateParameterTypes(templateName, "Siemens.Welrator.IECPL");
        }

        /// <summary>
        /// Checks if the template parameter types list is valid.
        /// </summary>
        /// <param name="types">The list of template parameter types to check.</param>
        /// <returns>True if types are valid; otherwise, false.</returns>
        private bool HasValidTypes(IList<ISplSwType> types)
        {
            return types != null && types.Count > 0;
        }

        /// <summary>
        /// Creates template parameter information based on available types capability.
        /// </summary>
        /// <param name="templateName">The name of the template parameter.</param>
        /// <param name="types">The list of types capability for the template parameter.</param>
        /// <returns>TextFldTemplateParamaterInfo with resolved type, or null if type cannot be determined.</returns>
        private ITextFldTemplateParameterInfo CreateParameterInfo(string templateName, IList<ISplSwType> types)
        {
            // With one or two possible types, the first one that is not Invalid is used, e.g.
            // [Invalid, Int] gives Int; if all are Invalid it gives "???".
            if (types.Count == 1 || types.Count == 2)
            {
                // Single or two-type scenario
                var selectedType = types.FirstOrDefault(t => t.TypeClass != TypeClass.Invalid)?.Name;
                string resolvedType = string.IsNullOrEmpty(selectedType) ? TypeClassNotChosen : selectedType;
                
                return new TextFldTemplateParamaterInfo(templateName, resolvedType);
            }
            else if (types.Any(t => t.TypeClass == TypeClass.Invalid))
            {
        return new TextFldTemplateParamaterInfo(templateName, TypeClassNotChosen);
    }

    return null;
}

/// <summary>
/// Parses the gate type string into the internal GateTypeInternal enum.
/// </summary>
/// <param name="gateType">The gate type string to parse.</param>
/// <returns>The parsed GateTypeInternal enum value, or Undef if parsing fails.</returns>
private GateTypeInternal ParseGateTypeInternal(string gateType)
{
    // Parsing ignores case, and an unknown or null gate type gives Undef instead of throwing.
    return Enum.TryParse(gateType, true, out GateTypeInternal result)
        ? result
        : GateTypeInternal.Undef;
}
}
}
