/*
 * Describes one converted call part through get-only properties: its UId, name, comment id,
 * template values and call parameters.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface
{
    internal interface ITextLadCallPartLibraryElementCallOutputData
    {
        /// <summary>
        /// gets the global unique ident of Xml Element
        /// </summary>
        int UId { get; }

        string CallPartName { get; }
        int CommentId { get; }

        /// <summary>
        /// Both lists reuse the input model's ITemplateValueData and ICallParameterData types, and
        /// because they are IList, items can still be added even though the properties are
        /// get-only.
        /// </summary>
        IList<ITemplateValueData> TemplateValues { get; }

        IList<ICallParameterData> Parameters { get; }

    }
}
