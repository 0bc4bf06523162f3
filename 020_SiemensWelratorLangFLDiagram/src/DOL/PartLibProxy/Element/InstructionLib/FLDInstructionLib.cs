/*
 * Maintains a case-insensitive catalog of FBD instructions, built on demand from an internal gate
 * library. Instructions live in a dictionary keyed by the display name lower-cased with the
 * invariant culture. GetFLDInstruction looks a name up there first and only otherwise resolves the
 * gate by name, converts it into an InstructionEmulation and caches it, while GetInstructions
 * first creates entries for every gate not yet cached. Conversion skips hidden gates, copies the
 * family's template variables, drops gate-only pins and renames mapped ones, and
 * AddInstructionsToDictionary can pre-seed the cache so later lookups need not resolve gates.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Symbols.DOLExternal.Symbol;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib
{
    internal class FLDInstructionLib : IFLDInstructionLib
    {
        #region private members

        /// <summary>
        /// Required by the constructor and never replaced afterwards; every gate lookup goes
        /// through it.
        /// </summary>
        private IInternalGateLib m_InternalGateLib;

        /// <summary>
        /// Keys are lower-cased with the invariant culture on both insert and lookup, so names that
        /// differ only in case share one entry.
        /// </summary>
        private IDictionary<string, IFLDInstruction> m_Instructions = new PEDictionary<string, IFLDInstruction>();

        #endregion private members

        #region constructors

        public FLDInstructionLib(IInternalGateLib internalGateLib)
        {
            if (internalGateLib == null)
            {
                throw new ArgumentNullException("internalGateLib");
            }

            m_InternalGateLib = internalGateLib;
        }

        #endregion constructors

        #region private methods

        private static string GetInstructionName(IFLDInternalGate internalGate)
        {
            return internalGate.Name;
        }

        /// <summary>
        /// Returns null for a null or hidden gate; otherwise the gate name becomes both Name and
        /// DisplayString, and the parameter lists may be null, which the instruction's getters turn
        /// into empty arrays.
        /// </summary>
        private IFLDInstruction GetNewFLDInstructionFromInternalGate(IFLDInternalGate internalGate)
        {
            IFLDInstruction newInstruction = null;

            if (InternalGateExistsInInstructionLib(internalGate))
            {
                string name = GetInstructionName(internalGate);

                // Set initial en-eno state to false.
                // It will be set for a specific instance
                // by the ctrl.
                bool enEno = false;

                newInstruction = new InstructionEmulation()
                {
                    InternalGate = internalGate,
                    Name = name,
                    DisplayString = name,
                    EnEno = enEno,
                    TemplateParameterInfo = GetTemplateParameters(internalGate),
                    LibraryParameterInfo = GetLibraryParameterInfos(internalGate)
                };
            }

            return newInstruction;
        }

        private static bool InternalGateExistsInInstructionLib(IFLDInternalGate internalGate)
        {
            // A gate is offered as an instruction only when its IsHiddenGate bit is clear.
            return internalGate != null && (internalGate.Flags & FLDInternalGateFlag.IsHiddenGate) == 0;
        }

        /// <summary>
        /// Copies each template variable field by field into a new TemplateParameter, so the
        /// instruction shares no template objects with the gate family. A missing family, a null
        /// variable array or an empty one all give null.
        /// </summary>
        private TemplateParameter[] GetTemplateParameters(IFLDInternalGate internalGate)
        {
            List<TemplateParameter> newTemplateParameters = null;

            if (internalGate != null && internalGate.Family != null)
            {
                TemplateParameter[] templVars = internalGate.Family.TemplateVariables;
                if (templVars != null)
                {
                    newTemplateParameters = new List<TemplateParameter>();

                    foreach (TemplateParameter templVar in templVars)
                    {
                        TemplateParameter newTemplateParameter = new TemplateParameter()
                        {
                            Min = templVar.Min,
                            Max = templVar.Max,
                            Name = templVar.Name,
                            Pos = templVar.Pos,
                            Type = templVar.Type,
                            Visible = templVar.Visible
                        };

                        newTemplateParameters.Add(newTemplateParameter);
                    }
                }
            }

            if (newTemplateParameters != null && newTemplateParameters.Count > 0)
            {
                return newTemplateParameters.ToArray();
            }
            else
            {
                return null;
            }
        }

        private ILibraryParameterInfo[] GetLibraryParameterInfos(IFLDInternalGate internalGate)
        {
            List<ILibraryParameterInfo> newLibraryParameterInfos = new List<ILibraryParameterInfo>();
            IInternalFamilyLibraryParameterInfo[] parameters = internalGate.Family.LibraryParameterInfo;

            if (parameters != null)
            {
                foreach (IInternalFamilyLibraryParameterInfo parameter in parameters)
                {
                    // Pins named in the gate's GateOnlyParameters are left out of the instruction
                    // interface.
                    if (IsInstructionParameter(internalGate, parameter))
                    {
                        // Comment, flags and payloads start empty and the template operation
                        // starts as an empty string; only the name, section, template reference
                        // data and type come from the family pin, and a pin with any
                        // TemplateReferenceType gets the generic template software type instead of
                        // its own.
                        IFLDLibraryParameterInfo newParameter = new FLDLibraryParameterInfo()
                        {
                            Comment = string.Empty,
                            InterfaceFlags = 0,
                            Name = GetMappedOrOriginalPinName(internalGate, parameter),
                            PayLoadBools = null,
                            PayLoadInts = null,
                            PayLoadStrings = null,
                            Section = parameter.Section,
                            TemplateReferenceCardinality = parameter.TemplateReferenceCardinality,
                            TemplateReferenceType = parameter.TemplateReferenceType,
                            TemplateReferenceOperation = string.Empty,
                            Type = string.IsNullOrEmpty(parameter.TemplateReferenceType) ?
                                    parameter.Type :
                                    TypeSystemUtilities.ToOperandSoftwareType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ArrayTemplateTypSpec, false)     // Template instructions use pin type 255 to express any data type
                        };

                        newLibraryParameterInfos.Add(newParameter);
                    }
                }
            }

            // An empty result is returned as null rather than as a zero-length array, the same
            // convention the template parameters use.
            if (newLibraryParameterInfos != null && newLibraryParameterInfos.Count > 0)
            {
                return newLibraryParameterInfos.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the first mapping whose gate-side name equals the pin name, compared ordinally and
        /// case-sensitively, and returns its instruction-side name; a pin with no mapping keeps its
        /// own name. For example, a mapping from gate name X to instruction name Y turns pin X into
        /// Y.
        /// </summary>
        private static string GetMappedOrOriginalPinName(IFLDInternalGate internalGate, IInternalFamilyLibraryParameterInfo pin)
        {
            string pinName = pin.Name;
            if (internalGate.MappedParameters != null)
            {
                foreach (IFLDInternalMappedParameter mappedParameterInfo in internalGate.MappedParameters)
                {
                    if (string.Equals(mappedParameterInfo.FLDInternalGateName, pinName))
                    {
                        pinName = mappedParameterInfo.FLDInstructionName;
                        break;
                    }
                }
            }
            return pinName;
        }

        /// <summary>
        /// A pin counts as an instruction parameter unless its name exactly matches an entry of
        /// GateOnlyParameters, using the same case-sensitive comparison.
        /// </summary>
        private static bool IsInstructionParameter(IFLDInternalGate internalGate, IInternalFamilyLibraryParameterInfo pin)
        {
            bool instructionParameter = true;

            if (internalGate.GateOnlyParameters != null)
            {
                foreach (string gateParameterName in internalGate.GateOnlyParameters)
                {
                    if (string.Equals(gateParameterName, pin.Name))
                    {
                        instructionParameter = false;
                        break; // break foreach (string gateParameterName in gateOnlyParameters)
                    }
                }
            }

            return instructionParameter;
        }

        /// <summary>
        /// Null instructions are ignored. Two instructions whose display names differ only in case
        /// map to the same key, so the second Add conflicts with the first.
        /// </summary>
        private void AddInstructionToDictionary(IFLDInstruction newInstruction)
        {
            if (newInstruction != null)
            {
                // Use invariant culture and lower-case letters because FLD is based on STEP7.
                string instructionName = newInstruction.Display().ToLowerInvariant();
                m_Instructions.Add(instructionName, newInstruction);
            }
        }

        /// <summary>
        /// Takes a snapshot of all gates as an array, then creates and caches an instruction for
        /// each gate name that has no entry. Hidden gates produce null and are never cached, so
        /// they are checked again on every call.
        /// </summary>
        private void EnsureAllInstructionsExist()
        {
            // Append all remaining instructions.
            IFLDInternalGate[] internalGates = System.Linq.Enumerable.ToArray(m_InternalGateLib.GetGates());
            foreach (IFLDInternalGate internalGate in internalGates)
            {
                string gateName = GetInstructionName(internalGate);
                IFLDInstruction alreadyExiststingInstruction = GetInstructionFromDictionary(gateName);
                if (alreadyExiststingInstruction == null)
                {
                    IFLDInstruction newInstruction = GetNewFLDInstructionFromInternalGate(internalGate);
                    AddInstructionToDictionary(newInstruction);
                }
            }
        }

        /// <summary>
        /// Null, empty or whitespace names return null without touching the dictionary; a failed
        /// lookup also yields null.
        /// </summary>
        private IFLDInstruction GetInstructionFromDictionary(string instructionName)
        {
            IFLDInstruction instruction = null;
            if (!string.IsNullOrWhiteSpace(instructionName))
            {
                // Use invariant culture and lower-case letters because FLD is based on STEP7.
                if (!m_Instructions.TryGetValue(instructionName.ToLowerInvariant(), out instruction))
                {
                    instruction = null;
                }
            }

            return instruction;
        }

        #endregion private methods

        #region internal methods

        /// <summary>
        /// It's necessary to add instructions with known names for efficiency reasons.
        /// GetFLDInstruction(..) is always called for each instruction as part of
        /// the import. In order to create an instruction it's necessary to call
        /// m_InternalGateLib.TryGetGateTypeFromName(...) which is quite expensive.
        /// </summary>
        internal void AddInstructionsToDictionary(IList<IFLDInstruction> newInstructions)
        {
            // A null list is ignored, and AddInstructionToDictionary skips null entries.
            if (newInstructions != null)
            {
                foreach (IFLDInstruction instruction in newInstructions)
                {
                    AddInstructionToDictionary(instruction);
                }
            }
        }

        #endregion internal methods

        #region public methods

        /// <summary>
        /// Every call first fills in the gates not yet cached, so the returned values cover all
        /// non-hidden gates plus any pre-seeded instructions.
        /// </summary>
        public IEnumerable<IFLDInstruction> GetInstructions()
        {
            EnsureAllInstructionsExist();
            return m_Instructions.Values;
        }

        /// <summary>
        /// Returns null for a blank name, a name the gate library cannot resolve, a gate the
        /// library returns as null, or a hidden gate. A successfully created instruction is cached
        /// under its lower-cased display name.
        /// </summary>
        public IFLDInstruction GetFLDInstruction(string instructionName)
        {
            IFLDInstruction instruction = null;
            if (!string.IsNullOrWhiteSpace(instructionName))
            {
                instruction = GetInstructionFromDictionary(instructionName);
                if (instruction == null)
                {
                    if (m_InternalGateLib.TryGetGateTypeFromName(instructionName, out GateTypeInternal gateType))
                    {
                        IFLDInternalGate internalGate = m_InternalGateLib.GetFLDInternalGate(gateType);
                        if (internalGate != null)
                        {
                            instruction = GetNewFLDInstructionFromInternalGate(internalGate);
                            AddInstructionToDictionary(instruction);
                        }
                    }
                }
            }

            return instruction;
        }

        #endregion public methods
    }
}
