/*
 * Extends IFLDPart with a settable Equation string.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDCalcPart : IFLDPart
    {
        string Equation { get; set; }
    }
}
