/*
 * Creation side of a net under update: it makes references, call parts and instruction parts. Each
 * takes a nullable UId, so a caller can pass null when it has no UId to give.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdateNetBuilderHelper
    {
        /// <summary>
        /// Defaults are ElementAddMode.Append with addIndex -1, so a caller that only appends
        /// passes neither.
        /// </summary>
        IFLDNetUpdateReference CreateReference(int? uId, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

        IFLDNetUpdateCallPart CreatePartForCallPart(int? uId, GateTypeInternal gateType, IBlockInterfaceInfo blockInterface, IFLDNetUpdateReference instance, IFLDNetUpdateReference callee, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

        /// <summary>
        /// Unlike the other two creators, addIndex has no default here and no ElementAddMode is
        /// taken.
        /// </summary>
        IFLDNetUpdateInstructionPart CreatePartForInstructionPart(int? uId, int addIndex, IFLDGate gate);
    }
}
