/*
 * Bundles the three dependencies a TextLad builder needs, namely the string callback, the builder
 * factory and the error logger, as read-only properties set once in the constructor. Each one is
 * required, and a null argument throws ArgumentNullException with that argument's name, so the
 * properties are never null afterwards.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    internal class TextLadBuilderServices : TextLadBuilder.IServices
    {
        public Action<string> StringExchange { get; }

        public ITextLadBuilderFactory TextLadBuilderFactory { get; }

        public ITextLadErrorLogger TextLadErrorLogger { get; }

        public TextLadBuilderServices(Action<string> stringExchange, ITextLadBuilderFactory textLadBuilderFactory, ITextLadErrorLogger textLadErrorLogger)
        {
            this.StringExchange = stringExchange ?? throw new System.ArgumentNullException("stringExchange");
            this.TextLadBuilderFactory = textLadBuilderFactory ?? throw new System.ArgumentNullException("textLadBuilderFactory");
            this.TextLadErrorLogger = textLadErrorLogger ?? throw new System.ArgumentNullException("textLadErrorLogger");
        }

    }
}
