using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;
using System;
using System.Linq.Expressions;
using System.Xml.XPath;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface
{
    /// <summary>
    /// Runs before IRungToTextLadConverter; its rung manager is the input for that step.
    /// </summary>
    internal interface ITextLadModelToTextLadConverter
    {
        /// <summary>
        /// Converts the TextLadModel of a network into a dedicated network (rung) model.
        /// </summary>
        bool TryConvertTextLadModelToRungs(out IRungManager rungManager);
    }
}
