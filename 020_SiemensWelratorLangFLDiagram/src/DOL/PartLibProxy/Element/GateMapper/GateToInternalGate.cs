/*
 * Converts a diagram gate into the internal gate data that GateLibXmlWriter serializes, the
 * reverse of InternalGateToGate. GetInternalGateFromGate looks up the internal family for the
 * gate's family type in the library given to the constructor. It then fills the result from
 * helpers: operator commands per fragment type, gate-only and mapped parameter names spelled as in
 * that family, and flags, PLC array and hardcoded line pins taken only from Gate instances. It
 * also stores the runtime class name so the reverse mapping can recreate the same class. Most
 * helpers return null when their input is absent.
 */
using System;
using System.Collections.Generic;
using D = Siemens.Welrator.Lang.FLDiagram.DOL;
using DP = Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using DLF = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using DG = Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using DGI = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using PIGate = Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate;
using PIInst = Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction;
using PInterface = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
using MC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateMapper
{
    class GateToInternalGate
    {
        /// <summary>
        /// Source of the internal family whose parameter names give the spelling used for gate-only
        /// and mapped parameters.
        /// </summary>
        private Element.Interfaces.IInternalFamilyLib m_InternalFamilyLib;

        /// <summary>
        /// Initializes a new instance of the <cref>GateToInternalGate</cref> class.
        /// </summary>
        public GateToInternalGate(Element.Interfaces.IInternalFamilyLib internalFamilyLib)
        {
            if (internalFamilyLib == null)
            {
                throw new ArgumentNullException("internalFamilyLib");
            }
            this.m_InternalFamilyLib = internalFamilyLib;
        }

        /// <summary>
        /// Returns null when the gate has no commands array or it is empty; otherwise a list, which
        /// is empty if every entry is skipped.
        /// </summary>
        private IEnumerable<PInterface.IFLDInternalGateCommand> GetCommands(DGI.IFLDGate gate)
        {
            List<PIGate.InternalGateCommand> commands = null;
            if (gate.Commands != null && gate.Commands.Length != 0)
            {
                commands = new List<PIGate.InternalGateCommand>();
                D.PlusGenerator.PlusCommands[] plusCommands = gate.Commands;
                // Each fragment type's integer value is the index into the commands array, and
                // values are visited in ascending numeric order, so output order follows the enum,
                // not the array; values outside the array bounds are ignored.
                foreach (DP.FragmentType fragmentType in Enum.GetValues(typeof(DP.FragmentType)))
                {
                    int index = (int)fragmentType;
                    if (plusCommands.Length > index && index >= 0)
                    {
                        D.PlusGenerator.PlusCommands plusCommand = plusCommands[index];
                        bool skip = false;
                        switch (fragmentType)
                        {
                            case DP.FragmentType.AWL:
                                // An AWL or MC7Plus entry whose command and negated command are
                                // both 0 is not emitted, while an entry with either value non-zero
                                // is kept.
                                skip = plusCommand.command == 0 && plusCommand.negated == 0;
                                break;
                            case DP.FragmentType.MC7Plus:
                                skip = plusCommand.command == 0 && plusCommand.negated == 0;
                                break;
                            case DP.FragmentType.IL:
                                // IL entries are never emitted, which matches InternalGateToGate
                                // throwing on an IL command.
                                skip = true;
                                break;
                            default:
                                // Any fragment type other than these three throws once its index
                                // lies inside the array.
                                throw new NotImplementedException(string.Format("unhandled enum value: {0}", fragmentType));
                        }
                        if (!skip)
                        {
                            PIGate.InternalGateCommand internalGateCommand = new PIGate.InternalGateCommand()
                            {
                                FragmentType = fragmentType.ToString(),
                            };
                            // Picks the operator enum used to name the two numbers; only AWL and
                            // MC7Plus reach this switch.
                            switch (fragmentType)
                            {
                                case DP.FragmentType.AWL:
                                    internalGateCommand.Command = GetAwlOperatorAsString(plusCommand.command);
                                    internalGateCommand.NegatedCommand = GetAwlOperatorAsString(plusCommand.negated);
                                    break;
                                case DP.FragmentType.MC7Plus:
                                    internalGateCommand.Command = GetPlusOperatorAsString(plusCommand.command);
                                    internalGateCommand.NegatedCommand = GetPlusOperatorAsString(plusCommand.negated);
                                    break;
                                default:
                                    throw new NotImplementedException(string.Format("unhandled enum value: {0}", fragmentType));
                            }
                            commands.Add(internalGateCommand);
                        }
                    }
                }
            }
            return commands;
        }

        /// <summary>
        /// Casts the stored number to the MC7plus operator enum; UNDEF becomes an empty string,
        /// which GetPlusOperator in InternalGateToGate reads back as UNDEF. A number with no enum
        /// member is written as its digits by Enum.ToString, and Enum.Parse accepts those digits on
        /// the way back.
        /// </summary>
        private static string GetPlusOperatorAsString(int command)
        {
            Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator plusOperator = (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)command;
            if (plusOperator == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.UNDEF)
            {
                return string.Empty;
            }
            return plusOperator.ToString();
        }

        /// <summary>
        /// Same scheme for AWL operators, with Undef mapped to an empty string.
        /// </summary>
        private static string GetAwlOperatorAsString(int command)
        {
            Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator awlOperator = (Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator)command;
            if (awlOperator == Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.Undef)
            {
                return string.Empty;
            }
            return awlOperator.ToString();
        }

        /// <summary>
        /// Returns null when there are no parameters or no family. Each parameter's string form is
        /// matched case-insensitively against the family's parameter names and replaced by the
        /// family's spelling, e.g. a parameter printing as IN1 becomes In1 if the family declares
        /// In1. A parameter absent from the family throws KeyNotFoundException.
        /// </summary>
        private IList<string> GetGateOnlyParameters(IList<DLF.IFLDPartConnectionInternalUId> internalGateOnlyParameters, PInterface.IFLDInternalFamily internalFamily)
        {
            List<string> gateOnlyParameters = null;
            if (internalGateOnlyParameters != null && internalGateOnlyParameters.Count > 0 && internalFamily != null)
            {
                Dictionary<string, string> familyDict = GetFamilyParametersDict(internalFamily);
                gateOnlyParameters = new List<string>();
                foreach (var internalGateOnlyParameter in internalGateOnlyParameters)
                {
                    gateOnlyParameters.Add(familyDict[internalGateOnlyParameter.ToString().ToLowerInvariant()]);
                }
            }
            return gateOnlyParameters;
        }

        /// <summary>
        /// Keys are lower-cased with the invariant culture and values keep the original spelling;
        /// two family names differing only in case make Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, string> GetFamilyParametersDict(PInterface.IFLDInternalFamily internalFamily)
        {
            Dictionary<string, string> familyDict = new Dictionary<string, string>();
            foreach (var libraryParameterInfo in internalFamily.LibraryParameterInfo)
            {
                familyDict.Add(libraryParameterInfo.Name.ToLowerInvariant(), libraryParameterInfo.Name);
            }
            return familyDict;
        }

        /// <summary>
        /// Same lookup as for gate-only parameters: the gate-side name takes the family spelling
        /// and throws for an unknown name, while the instruction-side XML name is copied unchanged.
        /// </summary>
        private IList<PInterface.IFLDInternalMappedParameter> GetMappedParameters(IList<DGI.IFLDMappedParameter> mappedParameters, PInterface.IFLDInternalFamily internalFamily)
        {
            List<PInterface.IFLDInternalMappedParameter> internalMappedParameters = null;
            if (mappedParameters != null && mappedParameters.Count > 0 && internalFamily != null)
            {
                Dictionary<string, string> familyDict = GetFamilyParametersDict(internalFamily);
                internalMappedParameters = new List<PInterface.IFLDInternalMappedParameter>();
                foreach (DGI.IFLDMappedParameter mappedParameter in mappedParameters)
                {
                    internalMappedParameters.Add(new PIGate.InternalMappedParameter()
                    {
                        FLDInternalGateName = familyDict[mappedParameter.ParameterName.ToString().ToLowerInvariant()],
                        FLDInstructionName = mappedParameter.XMLParameterName
                    });
                }
            }
            return internalMappedParameters;
        }

        /// <summary>
        /// Flags come from the internal gate a Gate was built from; any other IFLDGate, or a Gate
        /// without one, yields NONE.
        /// </summary>
        private static PInterface.FLDInternalGateFlag GetGateFlags(DGI.IFLDGate gate)
        {
            return (gate is DG.Gate && ((DG.Gate)gate).FLDInternalGate != null) ? ((DG.Gate)gate).FLDInternalGate.Flags : PInterface.FLDInternalGateFlag.NONE;
        }

        /// <summary>
        /// Returns null when the pin object is null or both its in name and in number are null;
        /// otherwise either field of the result may still be null.
        /// </summary>
        private PInterface.IFLDInternalPinInfo GetHardcodedLineInPin(D.Gates.HardcodedLinePin hardcodedLinePin)
        {
            PIGate.InternalPinInfo hardcodedLineInPin = null;
            if (hardcodedLinePin?.LineParamInName != null || hardcodedLinePin?.LineParamInNumber != null)
            {
                hardcodedLineInPin = new PIGate.InternalPinInfo()
                {
                    PinName = hardcodedLinePin.LineParamInName?.ToString(),
                    PinNumber = hardcodedLinePin.LineParamInNumber?.ToString()
                };
            }
            return hardcodedLineInPin;
        }

        /// <summary>
        /// Mirror of the in-pin case, using the out name and number.
        /// </summary>
        private PInterface.IFLDInternalPinInfo GetHardcodedLineOutPin(D.Gates.HardcodedLinePin hardcodedLinePin)
        {
            PIGate.InternalPinInfo hardcodedLineOutPin = null;
            if (hardcodedLinePin?.LineParamOutName != null || hardcodedLinePin?.LineParamOutNumber != null)
            {
                hardcodedLineOutPin = new PIGate.InternalPinInfo()
                {
                    PinName = hardcodedLinePin.LineParamOutName?.ToString(),
                    PinNumber = hardcodedLinePin.LineParamOutNumber?.ToString()
                };
            }
            return hardcodedLineOutPin;
        }

        /// <summary>
        /// Returns null for a null gate. PLCArray and the hardcoded pins stay null for a gate of
        /// another class or one without an internal gate.
        /// </summary>
        public PInterface.IFLDInternalGate GetInternalGateFromGate(DGI.IFLDGate gate)
        {
            PInterface.IFLDInternalGate internalGate = null;
            if (gate != null)
            {
                // When this lookup gives null, the Family property is null and both parameter
                // lists become null.
                PInterface.IFLDInternalFamily internalFamily = m_InternalFamilyLib.GetFLDInternalFamily(gate.Family.Type);
                // GateClassName records the runtime type name, which InternalGateToGate hands to
                // GateClassFactory to rebuild the same class.
                internalGate = new PIGate.InternalGate()
                {
                    Name = gate.Name,
                    GateType = gate.Type.ToString(),
                    Family = internalFamily,
                    Flags = GetGateFlags(gate),
                    Commands = GetCommands(gate),
                    GateOnlyParameters = GetGateOnlyParameters(gate.GateOnlyParameters, internalFamily),
                    MappedParameters = GetMappedParameters(gate.MappedParameters, internalFamily),
                    GateClassName = gate.GetType().Name,
                    PLCArray = (gate as D.Gates.Gate)?.FLDInternalGate?.PLCArray,
                    HardcodedLineInPin = GetHardcodedLineInPin((gate as D.Gates.Gate)?.HardcodedLinePin),
                    HardcodedLineOutPin = GetHardcodedLineOutPin((gate as D.Gates.Gate)?.HardcodedLinePin),
                    PlusCompileOutPin = gate.PlusCompileOutPin()?.ToString(),
                    PlusCompilePin = gate.PlusCompilePin()?.ToString(),
                };
            }
            return internalGate;
        }
    }
}
