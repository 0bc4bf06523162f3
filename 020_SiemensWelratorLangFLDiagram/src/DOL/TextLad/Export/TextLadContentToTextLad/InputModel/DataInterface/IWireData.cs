/*
 * Wire input data: the uid from IElementData, a power rail flag, and the list of connected part
 * ends.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.DataTreeInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    internal interface IWireData : IElementData
    {
        bool IsPowerRail { get; }

        IList<IConnection> Connections { get; }
}
}
