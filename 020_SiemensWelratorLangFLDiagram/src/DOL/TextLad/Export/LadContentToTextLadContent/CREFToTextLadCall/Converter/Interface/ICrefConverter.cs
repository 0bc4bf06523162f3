using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.Converter.Interface
{
    /// <summary>
    /// CrefConverter which converts a CrefStructure according to given input.
    /// </summary>
    internal interface ICrefConverter
    {
        /// <summary>
        /// Converts the CrefStructure.
        /// </summary>
        INetUserBlockCallOutputData Convert();
    }
}
