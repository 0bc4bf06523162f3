/*
 * Immutable bundle of the error logger and programming language that TextLadModelToRungConverter
 * needs; the constructor rejects a null logger with ArgumentNullException.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Raster.Filler.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Raster.MinimumScale.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Raster.RungListCreator.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad
{
    internal class TextLadModelToTextLadConverterServices : TextLadModelToRungConverter.IServices
    {
        public ITextLadErrorLogger TextLadErrorLogger { get; }

        public ProgrammingLanguage Language { get; }

        public TextLadModelToTextLadConverterServices(ITextLadErrorLogger textLadErrorLogger, ProgrammingLanguage language)
        {
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException(nameof(textLadErrorLogger));
            // Language is an enum value and is stored without validation, so any value, including
            // an undefined one, is accepted.
            Language = language;
        }
    }
}
