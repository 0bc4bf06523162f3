/*
 * One part in a net under update: it carries its UId, a settable comment id and ENO-disable flag,
 * and its position in the net's parts list, and hands reading and editing off to separate helpers
 * and gate logic to a gate facade.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.GateFacade;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
    internal interface IFLDNetUpdatePart
    {
        int UId { get; }

        int CommentId { get; set; }

        bool DisableENO { get; set; }

        int PartIndexInNetPartsList { get; }

        IPartGateFacade GateFacade { get; }

        IFLDNetUpdatePartAccessHelper AccessHelper { get; }

        IFLDNetUpdatePartBuilderHelper PartBuilder { get; }

    }
}
