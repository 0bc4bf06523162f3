/*
 * One pin of a library gate, with its names, direction, template cardinality reference and a
 * zero-or-one cardinality flag.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface
{
    internal interface IPartLibPinInstance
    {
        string Name { get; }

        string PinName { get; }

        ParameterDirection Direction { get; }

        string TemplateReferenceCardinality { get;  }

        bool CardIsZeroOrOne { get; }
    }
}
