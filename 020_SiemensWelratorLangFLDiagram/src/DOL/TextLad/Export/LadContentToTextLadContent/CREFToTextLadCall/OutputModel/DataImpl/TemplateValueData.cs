/*
 * Key, value and type triple for one template value. The constructor sets all three, and they
 * remain writable afterwards.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl
{
    internal class TemplateValueData : ITemplateValueData
    {
        public TemplateValueData(string key, string value, string type)
        {
            Key = key;
            Value = value;
            Type = type;
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public string Type { get; set; }
    }
}
