/*
 * Declares the factory and removal methods for a net's elements: references, wires, labels and
 * several kinds of parts. Each create method takes an optional UId and an ElementAddMode with an
 * index, and returns the created element typed to its kind. Delete and TryDelete pairs exist for
 * references, wires and parts, with flags that control whether cross references and linked comment
 * ids are removed and whether the element is unconnected.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDNetBuilderHelper
    {
        /// <summary>
        /// By default the mode is Append and the index is -1; the uId is nullable, so callers may
        /// leave it to the implementation.
        /// </summary>
        IFLDReference CreateReference(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
        IFLDWire CreateWire(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
        IFLDInstructionPart CreatePartForInstructionPart(int? uId, IInstruction instruction, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
        IFLDReference CreateLabel(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

        void Delete(IFLDReference reference, bool deleteIdentXRef = true, bool unconnect = true);
        /// <summary>
        /// TryDelete reports the result as a bool, while Delete returns nothing.
        /// </summary>
        bool TryDelete(IFLDReference reference, bool deleteIdentXRef = true, bool unconnect = true);

        /// <summary>
        /// For wires the flag covers linked comment ids, not ident cross references.
        /// </summary>
        void Delete(IFLDWire wire, bool deleteLinkedCommentId = true, bool unconnect = true);
        bool TryDelete(IFLDWire wire, bool deleteLinkedCommentId = true, bool unconnect = true);

        /// <summary>
        /// For parts both kinds of cleanup can be chosen separately, and every flag defaults to
        /// true.
        /// </summary>
        void Delete(IFLDPart part, bool deleteIdentXRef = true, bool deleteLinkedCommentId = true,
                    bool unconnect = true);
        bool TryDelete(IFLDPart part, bool deleteIdentXRef = true, bool deleteLinkedCommentId = true,
                    bool unconnect = true);

        /// <summary>
        /// Takes a number of inputs for the boolean logic part to build.
        /// </summary>
        IFLDPart CreatePartForBooleanLogic(int? uId, GateTypeInternal gateType, int numberOfInputs, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1); 
        IFLDPart CreatePart(int? uId, GateTypeInternal gateType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1); 
        IFLDPart CreatePartForNot(int? uId, GateTypeInternal gateType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1); 
        /// <summary>
        /// Takes the block interface together with the instance and callee references, and returns
        /// the call-specific IFLDCallPart.
        /// </summary>
        IFLDCallPart CreatePartForCallPart(int? uId, GateTypeInternal gateType, IBlockInterfaceInfo blockInterface,
                                           IFLDReference instance, IFLDReference callee,
                                           ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
        /// <summary>
        /// Takes a number of outputs rather than inputs.
        /// </summary>
        IFLDPart CreatePartForMove(int? uId, GateTypeInternal gateType, int numberOfOutputs,
                                                                    ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
        IFLDPart CreatePartForReturn(int? uId, GateTypeInternal gateType, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
        /// <summary>
        /// Takes the ISplSwType of the operands to compare.
        /// </summary>
        IFLDPart CreatePartForCompareContact(int? uId, GateTypeInternal gateType, ISplSwType compareOperandType,
                                             ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
    }
}
