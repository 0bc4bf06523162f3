/*
 * Singleton factory for the TextLad import objects. It builds compile-unit writers over a given
 * FLD network and parsers through ParserFactory, and as an IServiceProvider it hands out network
 * creators. Each call returns a new object, and nothing is kept between calls.
 */
using System;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import
{
    internal class TextLadImportManager : ITextLadImportManager, IServiceProvider
    {
        public static ITextLadImportManager Instance { get; } = new TextLadImportManager();

        public ITextLadCompileUnitWriter CreateTextLadCompileUnitWriter(IFLDNet fldNet)
        {
            return new TextLadCompileUnitWriter(fldNet);
        }

        private TextLadImportManager()
        {
        }

        public object GetService(Type serviceType)
        {
            // Only ITextLadFldNetworkCreator is served, as a new instance per request; any other
            // type yields null, which IServiceProvider callers treat as an unavailable service.
            if (serviceType == typeof(ITextLadFldNetworkCreator))
            {
                return new TextLadFldNetworkCreator();
            }

            return null;
        }

        /// <inheritdoc/>
        public ITextLadParser CreateTextLadParser(ITextLadPartInfo textLadPartInfo)
        {
            return new ParserFactory(textLadPartInfo).CreateTextLadParser();
        }
    }
}
