using System;
using System.Collections.Generic;
using D = Siemens.Welrator.Lang.FLDiagram.DOL;
using DP = Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
using DLF = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using DG = Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using DGI = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using PIGate = Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Gate;
using PIInst = Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction;
using PIParam = Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionParameter;
using PInterface = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateMapper
{
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
    // Inside the namespace, so that it is found before a namespace of the same name around it.
    using MC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

    /// <summary>
    /// Class which translates a IFLDInternalGate to a IFLDGate
    /// </summary>
    class InternalGateToGate
    {
        /// <summary>
        /// Family library used to resolve the family named in the stored gate.
        /// </summary>
        private DLF.IFLDFamilyLib m_FamilyLib;

        /// <summary>
        /// Initializes a new instance of the <cref>InternalGateToGate</cref> class.
        /// </summary>
        /// <param name="familyLib">IFLDFamilyLib</param>
        public InternalGateToGate(DLF.IFLDFamilyLib familyLib)
        {
            if (familyLib == null)
            {
                throw new ArgumentNullException("familyLib");
            }
            this.m_FamilyLib = familyLib;
        }

        /// <summary>
        /// Blank text means undefined; any other text must match an operator name exactly, or
        /// Enum.Parse throws.
        /// </summary>
        private static PLInterface.AwlOperator GetAwlOperator(string command)
        {
            if (!string.IsNullOrWhiteSpace(command))
            {
                return (PLInterface.AwlOperator)Enum.Parse(typeof(PLInterface.AwlOperator), command);
            }
            return PLInterface.AwlOperator.Undef;
        }

        private static MC7plus.PlusOperator GetPlusOperator(string command)
        {
            if (!string.IsNullOrWhiteSpace(command))
            {
                return (MC7plus.PlusOperator)Enum.Parse(typeof(MC7plus.PlusOperator), command);
            }
            return MC7plus.PlusOperator.UNDEF;
        }

        private DLF.IFLDFamily GetFLDFamily(PInterface.IFLDInternalGate internalGate)
        {
            // The stored family name must match a FamilyType member name exactly, or Enum.Parse
            // throws ArgumentException.
            DLF.FamilyType familyType = (DLF.FamilyType)Enum.Parse(typeof(DLF.FamilyType), internalGate.Family.FamilyName);            
            return m_FamilyLib.Get(familyType);
        }

        private static void InitCommands(PInterface.IFLDInternalGate internalGate, DGI.IFLDGate gate)
        {     
            // Slot 1 is reset to an empty command pair first, so a stored gate without an entry
            // for it still gets a defined value.
            gate.Commands[1] = new D.PlusGenerator.PlusCommands(0, 0);
            if (internalGate.Commands != null)
            {
                foreach (var internalGateCommand in internalGate.Commands)
                {
                    DP.FragmentType fragmentType = (DP.FragmentType)Enum.Parse(typeof(DP.FragmentType), internalGateCommand.FragmentType);

                    int command = 0;
                    int negatedCommand = 0;
                    switch (fragmentType)
                    {
                        case DP.FragmentType.AWL:
                            command = (int)GetAwlOperator(internalGateCommand.Command);
                            negatedCommand = (int)GetAwlOperator(internalGateCommand.NegatedCommand);
                            break;
                        case DP.FragmentType.MC7Plus:                            
                            command = (int)GetPlusOperator(internalGateCommand.Command);
                            negatedCommand = (int)GetPlusOperator(internalGateCommand.NegatedCommand);
                            break;
                        default:
                            throw new NotImplementedException(string.Format("Unhandled enum value: {0}", fragmentType));
                    }
                    // The fragment type's integer value selects the slot, matching the indexing
                    // used when writing.
                    gate.Commands[(int)fragmentType] = new D.PlusGenerator.PlusCommands(command, negatedCommand);
                }
            }
        }

        private static IList<DLF.IFLDPartConnectionInternalUId> GetGateOnlyParameters(PInterface.IFLDInternalGate internalGate)
        {
            List<DLF.IFLDPartConnectionInternalUId> gateOnlyParameters = null;
            if (internalGate.GateOnlyParameters != null && internalGate.GateOnlyParameters.Count > 0)
            {
                gateOnlyParameters = new List<DLF.IFLDPartConnectionInternalUId>();
                foreach (var internalGateOnlyParameter in internalGate.GateOnlyParameters)
                {
                    gateOnlyParameters.Add(NetElement.PinID.FromString(internalGateOnlyParameter));
                }
                // Adding one entry per non-empty input always leaves Count above zero here.
                if (gateOnlyParameters.Count <= 0)
                {
                    gateOnlyParameters = null;
                }
            }
            return gateOnlyParameters;
        }

        private IList<DGI.IFLDMappedParameter> GetMappedParameters(PInterface.IFLDInternalGate internalGate)
        {
            List<DGI.IFLDMappedParameter> mappedParameters = null;
            if (internalGate != null && internalGate.MappedParameters != null && internalGate.MappedParameters.Count > 0)
            {
                mappedParameters = new List<DGI.IFLDMappedParameter>();
                foreach (var internalMappedParameter in internalGate.MappedParameters)
                {
                    mappedParameters.Add(new DG.MappedParameter()
                    {
                        ParameterName = NetElement.PinID.FromString(internalMappedParameter.FLDInternalGateName),
                        XMLParameterName = internalMappedParameter.FLDInstructionName
                    });
                }
            }
            return mappedParameters;
        }

        /// <summary>
        /// Each name and number is read through a null-conditional, so an absent in or out pin
        /// passes null to FromString.
        /// </summary>
        private D.Gates.HardcodedLinePin GetHardcodedLinePin(PInterface.IFLDInternalGate internalGate, DLF.IFLDFamily family)
        {
            D.Gates.HardcodedLinePin line = null;
            if (internalGate != null && (internalGate.HardcodedLineInPin != null || internalGate.HardcodedLineOutPin != null))
            {
                line = new D.Gates.HardcodedLinePin()
                {
                    LineParamInName = NetElement.PinID.FromString(internalGate.HardcodedLineInPin?.PinName),
                    LineParamInNumber = NetElement.PinID.FromString(internalGate.HardcodedLineInPin?.PinNumber),
                    LineParamOutName = NetElement.PinID.FromString(internalGate.HardcodedLineOutPin?.PinName),
                    LineParamOutNumber = NetElement.PinID.FromString(internalGate.HardcodedLineOutPin?.PinNumber)
                };
            }
            return line;
        }

        /// <summary>
        /// Returns a instance of IFLDGate.
        /// </summary>
        public DGI.IFLDGate GetGateFromInternalGate(PInterface.IFLDInternalGate internalGate)
        {
            DGI.IFLDGate gate = null;
            if (internalGate != null)
            {
                // The stored gate type and family name must parse as enum members, or Enum.Parse
                // throws before any gate is built.
                DGI.GateTypeInternal gateType = (DGI.GateTypeInternal)Enum.Parse(typeof(DGI.GateTypeInternal), internalGate.GateType);
                DLF.IFLDFamily family = GetFLDFamily(internalGate);
                // The factory may return null, for example for an unknown class name; the method
                // then returns null without filling anything.
                gate = GateClassFactory.GetNewGateInstance(internalGate.GateClassName, family, gateType);
                if (gate != null)
                {
                    // Internal-gate data and pins are attached only to the concrete Gate class;
                    // commands and parameters are set on every gate.
                    if (gate is DG.Gate)
                    {
                        ((D.Gates.Gate)gate).FLDInternalGate = internalGate;
                        ((D.Gates.Gate)gate).HardcodedLinePin = GetHardcodedLinePin(internalGate, family);
                        ((D.Gates.Gate)gate).PlusCompileOutPinUId = string.IsNullOrWhiteSpace(internalGate.PlusCompileOutPin) ? null : NetElement.PinID.FromString(internalGate.PlusCompileOutPin);
                        ((D.Gates.Gate)gate).PlusCompilePinUId = string.IsNullOrWhiteSpace(internalGate.PlusCompilePin) ? null : NetElement.PinID.FromString(internalGate.PlusCompilePin);                        
                    }
                    InitCommands(internalGate, gate);
                    gate.GateOnlyParameters = GetGateOnlyParameters(internalGate);
                    gate.MappedParameters = GetMappedParameters(internalGate);
                }
            }
            return gate;
        }
    }
}
