/*
 * Gate-level behavior of a part. It exposes the gate type, family facade and command array, and
 * the line-in, line-out and operand pins. It answers capability checks for negation, contacts,
 * coils, logic operators, interruption, target families and ENO deactivation, and generates code
 * for a connection into a plus fragment. Line-in and line-out pins each come as a pair: one method
 * returns the pin instance, the other its internal connection UId.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FamilyFacade;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.GateFacade
{
    internal interface IPartGateFacade
    {
        GateTypeInternal GateType { get; }

        IPartFamilyFacade FamilyFacade { get; }

        PlusCommands[] Commands { get; }

        IFLDPinInstance GetLineInPin();

        IFLDPartConnectionInternalUId GetLineInPinID();

        IFLDPinInstance GetLineOutPin();

        IFLDPartConnectionInternalUId GetLineOutPinID();

        bool CanHaveNegatedOutput();

        bool CheckPart();

        /// <summary>
        /// Returns nothing, so any conversion can only show up in the plus statement passed in.
        /// </summary>
        void ConvertOperandTypes(IPlusStatement st);

        IFLDPartConnection ExpandManyPins(IFLDPartConnection c, IFLDPinInstance p);

        IFLDPartConnection GetFirstInputConnection();

        IFLDPinInstance GetOperandPin();

        bool HasLogicalOperators();

        int GetCardForPin(IFLDPinInstance pin);

        bool IsCoilType();

        /// <summary>
        /// The operator depends on three inputs: whether this is the first operand, whether it is
        /// negated, and the operand's type class.
        /// </summary>
        PlusOperator GetPlusLogicInOperator(bool bFirst, bool bNegated, TypeClass ot);

        bool NonInteruptable();

        void GenerateConnection(IFLDPartConnection con, IFLDPlusFragment frag);

        bool IsPinConnectable(IFLDPartConnectionInternalUId pinID);

        bool ValidForPlusTargets();

        bool ValidForClassicTargets();

        bool CanUseAsContact();

        bool IsAutoModeSupportedByGateAndCurrentBlockAndTemplateType(string templateVariableName);

        bool IsEnoDeactivationSupportedByGateAndCurrentBlock();

        bool IsEnoDeactivationSupportedByGate();
    }
}
