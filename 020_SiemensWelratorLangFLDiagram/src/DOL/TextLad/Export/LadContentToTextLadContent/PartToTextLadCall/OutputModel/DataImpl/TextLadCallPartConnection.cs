/*
 * Records one connection of a text-LAD call part by name, parameter kind, direction and part UId.
 * Values are fixed at construction. Because it implements IConnectionBaseOutput, WireOutput can
 * keep it in the same connection list as its other connection kinds.
 */
using System;
using Siemens.Welrator.Lang.ExceptionService;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
    internal class TextLadCallPartConnection : ITextLadCallPartConnection, IConnectionBaseOutput
    {
        public int UId { get; private set; }
        public ParameterDirection Direction { get; private set; }
        public ParameterKind Kind { get; private set; }
        public String Name { get; private set; }
        
        public TextLadCallPartConnection(String name, ParameterKind kind, ParameterDirection direction, int uId)
        {
            UId = uId;
            Direction = direction;
            Kind = kind;
            Name = name;
        }
    }
}
