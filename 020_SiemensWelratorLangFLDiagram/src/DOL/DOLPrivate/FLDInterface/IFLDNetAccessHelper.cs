/*
 * Gives the net's gate type mapper, an emptiness check, fresh instances of the three tree
 * converters, the powerline wire and a copy of the net under a new dependency.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.GateTypeMapper;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDNetAccessHelper
    {
        IMapper GateTypeMapper { get; }
        bool IsEmpty();
        IFLDFldToTree GetNewFldToTree();
        IFLDTreeToFup GetNewTreeToFup();
        IFLDAwlToTree GetNewAlwToTree();
        IFLDWire GetPowerlineWire();
        IFLDNet CopyToNewNet(IFLDNetDependency dependency);
    }
}
