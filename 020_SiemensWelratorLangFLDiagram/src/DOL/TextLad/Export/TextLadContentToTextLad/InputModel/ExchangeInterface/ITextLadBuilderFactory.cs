/*
 * Creates the objects of the TextLad stage: builders for call parts, networks, network labels and
 * wires, plus two converters. CreateTextLadModelToGtConverter takes a network's label, wire and
 * call part data and returns a converter whose output is an IRungManager. That rung manager,
 * together with call part data, is what CreateConvertRungToTextLad needs. CreateNet alone takes a
 * string callback.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface ITextLadBuilderFactory
    {
        ICallPartTextLadBuilder CreateCallPartTreeBuilder();

        INetTextLadBuilder CreateNet(Action<string> stringExchange);

        INetworkLabelTextLadBuilder CreateNetworkLabel();

        ITextLadModelToTextLadConverter CreateTextLadModelToGtConverter(INetworkLabelData networkLabelData,
                                                                        IList<IWireData> wireDatas,
                                                                        IList<ICallPartData> callPartDatas);

        IWireTextLadBuilder CreateWireTreeBuilder();

        IRungToTextLadConverter CreateConvertRungToTextLad(IRungManager rungManager,
                                                           IList<ICallPartData> callPartDatas);
    }
}
