/*
 * Describes a node of a tree over an FLD network. It links to other nodes through Parent, Left,
 * Right, First and Last, and to its part, wire, gate, layer and tree. Besides node data such as
 * gate type, negation, source and destination types and operand label, it holds settable compile
 * state like NF, NFPending and the first and last tab-operand flags. It also resolves
 * part-connection uids for sons, operands and the output pin.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDNode
    {
        IFLDNode Parent { get; set; }
        IFLDNode Left { get; set; }
        IFLDNode Right { get; set; }
        IFLDNode First { get; set; }
        IFLDNode Last { get; set; }
        bool Negated { get; set; }
        GateTypeInternal GateType { get; set; }
        int PartKey { get; set; }
        int NodeId { get; set; }
        string Operation { get; }
        FamilyType FamilyType { get; }
        int WireKey { get; set; }
        IFLDPart Part { get; }
        IFLDLayer Layer { get; set; }
        IFLDTreeReference TreeReference { get; set; }
        Boolean Determined { get; set; }
        bool HasOperand { get; }
        IFLDTree Tree { get; set; }
        int CommentId { get; set; }
        bool FirstTabOperandToLoad { get; set; }
        IFLDWire Wire { get; }

        /// <summary>
        /// Is used only for FLDTree purposes
        /// </summary>
        Boolean Visible { get; set; }

        bool HasIdent { get; }
        /// <summary>
        /// If this property is set, then the result would be stored in this Identifier instead of NF.
        /// </summary>
        IIdent NF { get; set; }
        bool NFPending { get; set; }



        bool LastTabOperandToLoad { get; set; }

        IFldPartsVector FldParts { get; }
        TypeClass SrcType { get; set; }
        IFLDGate Gate { get; set; }
        IFLDPartAttributes PartAttributes { get; set; }
        IFLDPartConnection ParentConnection { get; set; }

        string OpLabel { get; }
        TypeClass DestType { get; set; }
        Boolean HasOpLabel { get; }
        int SourceCodeId { get; set; }

        string DbgInsType
        {
            get;
            set;
        }

        /// <summary>
        /// The argument is a son index, and the result is a part-connection uid, which pairs a pin
        /// name with an optional pin number.
        /// </summary>
        IFLDPartConnectionInternalUId PinId(int sonNumber);

        /// <summary>
        /// The compile target type is an input, so the operand pin is resolved per target.
        /// </summary>
        IFLDPartConnectionInternalUId OperandPin(DOL.CompilerSettings.TargetType targetType);

        IFLDPartConnectionInternalUId GetOutPinID();
        void StoreNFForNextPin(IFLDNode son, IFLDPartConnection iCon, IFLDPlusFragment frag, bool negate, int iSon);
        IFLDReference GetFLDRef();
        /// <summary>
        /// reset defaults to false, so a caller that wants a reset must pass true explicitly.
        /// </summary>
        IFLDZIOrderFromNode GetZIOrder(bool reset = false);
    }
}
