namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Proxy
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateLib;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

    /// <summary>
    /// Proxy implementation for the FLDPartLib
    /// </summary>
    internal class FLDPartLibProxy : IFLDPartLibProxy
    {
        private IInternalFamilyLib m_InternalFamilyLib;
        private IInternalGateLib m_InternalGateLib;
        private IFLDInstructionLib m_InstructionLib;

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDPartLibProxy" /> class.
        /// </summary>
        public FLDPartLibProxy()
        {
            // The construction order is fixed: the gate lib wraps the family lib, and the
            // instruction lib wraps the gate lib.
            this.m_InternalFamilyLib = new InternalFamilyLib();
            this.m_InternalGateLib = new InternalGateLib(this.m_InternalFamilyLib);
            this.m_InstructionLib = new FLDInstructionLib(this.m_InternalGateLib);
        }

        /// <summary>
        /// Creates a new FLDInstruction instance.
        /// </summary>
        /// <param name="gateName">Name of the Gate.</param>
        /// <returns>Returns the FLDInstruction.</returns>
        public IFLDInstruction GetInstructionEmulation(string gateName)
        {
            return this.m_InstructionLib.GetFLDInstruction(gateName);
        }

        /// <summary>
        /// Creates a new FLDInternalFamily instance.
        /// </summary>
        /// <param name="familyName">Name of the FLD Family.</param>
        /// <returns>Returns the FLDInternalFamily.</returns>
        public IFLDInternalFamily GetFLDInternalFamily(string familyName)
        {
            FamilyType type;
            IFLDInternalFamily instruction = null;

            // Empty or unknown names give null instead of throwing. Enum.TryParse is
            // case-sensitive and also accepts numeric strings.
            if (!string.IsNullOrWhiteSpace(familyName) && Enum.TryParse(familyName, out type))
            {
                instruction = this.m_InternalFamilyLib.GetFLDInternalFamily(type);
            }

            return instruction;
        }

        /// <summary>
        /// Creates a new FLDInternalGate instance.
        /// </summary>
        /// <param name="gateName">Name of the FLD Internal Gate.</param>
        /// <returns>Returns the FLDInternalGate.</returns>
        public IFLDInternalGate GetFLDInternalGate(string gateName)
        {
            GateTypeInternal type;
            IFLDInternalGate gate = null;

            // The same null-on-invalid rule applies here, parsed against GateTypeInternal.
            if (!string.IsNullOrWhiteSpace(gateName) && Enum.TryParse(gateName, out type))
            {
                gate = this.m_InternalGateLib.GetFLDInternalGate(type);
            }

            return gate;
        }

        /// <summary>
        /// Determines if comment is supported depending on the netelementtype
        /// </summary>
        /// <param name="netElementType">Type of the net element.</param>
        /// <param name="gateType">the type of the gate</param>
        /// <returns>true, if the netelement supports a comment otherwise false</returns>
        public bool ElementSupportsElementComment(NetElementType netElementType, string gateType)
        {
            switch (netElementType)
            {
                case NetElementType.Wire:
                case NetElementType.Connection:
                case NetElementType.DuplicateOutput:
                case NetElementType.Unknown:
                    return false;
                case NetElementType.Coil:
                case NetElementType.Box:
                    return true;
                // An instruction supports a comment only when its emulation exists and reports
                // support; an unknown gate name gives false.
                case NetElementType.Instruction:
                    IFLDInstruction instruction = this.GetInstructionEmulation(gateType);
                    return instruction != null && instruction.IsElementCommentSupported();
                default:
                    // A new NetElementType value fails loudly until it is added to this switch.
                    throw new ArgumentException(string.Format("Unhandled NetElementType: '{0}'", netElementType));
            }
        }
    }
}
