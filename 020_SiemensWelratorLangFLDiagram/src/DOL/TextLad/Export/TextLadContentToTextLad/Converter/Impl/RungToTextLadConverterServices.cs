/*
 * Bundles the error logger, TextLad line prefix and compile unit that a rung-to-TextLad converter
 * reads through its IServices interface; all three are supplied to the constructor.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Impl
{
    internal class RungToTextLadConverterServices : RungToTextLadConverter.IServices
    {
        #region Construction

        /// <summary>
        /// Each argument that is null throws ArgumentNullException, so no property is null right
        /// after construction; an empty prefix is still accepted.
        /// </summary>
        public RungToTextLadConverterServices(ITextLadErrorLogger textLadErrorLogger, string textLadLinePrefix,
                                              ICompileUnit compileUnit)
        {
            TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException("textLadErrorLogger");
            TextLadLinePrefix  = textLadLinePrefix ?? throw new ArgumentNullException("textLadLinePrefix");
            CompileUnit        = compileUnit ?? throw new ArgumentNullException("compileUnit");
        }

        #endregion

        #region IServices Members

        public ITextLadErrorLogger TextLadErrorLogger { get; }

        public string TextLadLinePrefix { get; }

        /// <summary>
        /// Unlike the other two properties, this one has a setter, so it can be replaced later
        /// without the constructor's null check.
        /// </summary>
        public ICompileUnit CompileUnit { get; set; }

        #endregion
    }
}
