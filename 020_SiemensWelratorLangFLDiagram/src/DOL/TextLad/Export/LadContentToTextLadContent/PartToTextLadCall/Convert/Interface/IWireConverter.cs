/*
 * Converts one wire into a wire output, using a dictionary that supplies library pin data keyed by
 * part UId, and reports the outcome as a bool.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Interface
{
    internal interface IWireConverter
    {
        bool Convert(IWireOutput wireOutput, IWireData wireData, IDictionary<int, IPartLibPinData> partLibPinDataByPartUid);
    }
}
