/*
 * Call part input data: a uid and comment id from its base interfaces, plus a call name,
 * parameters and templates.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    internal interface ICallPartData : IElementData, ICommentData
    {
        string CallPartName { get; }

        IList<ICallParameter> Parameters { get; }

        IList<ICallTemplate> Templates { get; }
    }
}
