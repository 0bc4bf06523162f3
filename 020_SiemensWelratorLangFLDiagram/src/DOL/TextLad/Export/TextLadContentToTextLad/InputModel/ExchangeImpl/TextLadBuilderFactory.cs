/*
 * Acts as the central factory for the TextLad export: it keeps the error logger, programming
 * language, line prefix and compile unit given at construction and hands them to the objects it
 * creates. CreateNet passes the factory itself to each NetTextLadBuilder, so a net builder can ask
 * it for label, call-part and wire builders, which are created new and empty. The two converter
 * methods wrap the stored settings into services objects. The model-to-rung converter gets the
 * logger and language, and the rung-to-text converter gets the logger, line prefix and compile
 * unit.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    internal class TextLadBuilderFactory : ITextLadBuilderFactory
    {
        private readonly Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger.ITextLadErrorLogger m_TextLadErrorLogger;

        private readonly Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage m_Language;

        private readonly string m_TextLadLinePrefix;

        private readonly Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit m_CompileUnit;

        public TextLadBuilderFactory(
            FLDiagram.DOL.TextLad.ErrorLogger.ITextLadErrorLogger errorLogger,
            BlockHandling.DOLExternal.ProgrammingLanguage language,
            string textLadLinePrefix,
            Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit)
        {
            // The logger, prefix and compile unit are required and throw ArgumentNullException
            // when null, while the language is stored without a null check.
            m_TextLadErrorLogger = errorLogger ?? throw new System.ArgumentNullException("errorLogger");
            m_Language = language;
            m_TextLadLinePrefix = textLadLinePrefix ?? throw new System.ArgumentNullException("textLadLinePrefix");
            m_CompileUnit = compileUnit ?? throw new System.ArgumentNullException("compileUnit");
        }

        /// <summary>
        /// Each call returns a new builder, and the callback is forwarded unchanged together with
        /// this factory so the net builder can create its child builders.
        /// </summary>
        public INetTextLadBuilder CreateNet(Action<string> stringExchange) =>
            new NetTextLadBuilder(stringExchange: stringExchange, textLadBuilderFactory: this);

        public INetworkLabelTextLadBuilder CreateNetworkLabel() => new NetworkLabelTextLadBuilder();

        public ICallPartTextLadBuilder CreateCallPartTreeBuilder() => new CallPartTextLadBuilder();

        public IWireTextLadBuilder CreateWireTreeBuilder() => new WireTextLadBuilder();

        /// <summary>
        /// Returns a TextLadModelToRungConverter over the given label, wires and call parts, and
        /// only the logger and language are passed to it, not the prefix or compile unit.
        /// </summary>
        public ITextLadModelToTextLadConverter CreateTextLadModelToGtConverter(
            INetworkLabelData networkLabelData,
            IList<IWireData> wireDatas,
            IList<ICallPartData> callPartDatas) =>
            new Converter.Impl.TextLadModelToRungConverter(
                networkLabelData: networkLabelData,
                wireData: wireDatas,
                callPartData: callPartDatas,
                services: new TextLadModelToTextLadConverterServices(
                    textLadErrorLogger: this.m_TextLadErrorLogger,
                    language: this.m_Language));

        /// <summary>
        /// This is the only converter that receives the line prefix and compile unit, and the
        /// call-part list is passed here again alongside the rung manager.
        /// </summary>
        public IRungToTextLadConverter CreateConvertRungToTextLad(
            IRungManager rungManager,
            IList<ICallPartData> callPartDatas) => new Converter.Impl.RungToTextLadConverter(
                services: new RungToTextLadConverterServices(
                    textLadErrorLogger: this.m_TextLadErrorLogger,
                    textLadLinePrefix: this.m_TextLadLinePrefix,
                    compileUnit: this.m_CompileUnit),
                rungManager: rungManager, 
                callPartDatas: callPartDatas);
    }
}
