/*
 * Resolves gates by GateTypeInternal or by string, turns a string into a GateTypeInternal and
 * gives an XML string for a gate type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDGateLib
    {
        IFLDFamilyLib FamilyLib { get; }
        GateTypeInternal Type(string strGate);

        IFLDGate Get(GateTypeInternal gate);

        IFLDGate Get(string strGate);

        string GetXmlString(GateTypeInternal gateType);
    }
}
