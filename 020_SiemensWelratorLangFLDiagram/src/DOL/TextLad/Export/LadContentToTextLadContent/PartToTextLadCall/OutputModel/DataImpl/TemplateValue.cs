/*
 * Holds one template entry as three settable strings, a key, a value and a type, taken as given by
 * the constructor.
 */
using System;
using Siemens.Welrator.Lang.ExceptionService;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
    internal class TemplateValue : ITemplateValue
    {
        public TemplateValue(string key, string value, string type)
        {
            Key = key;
            Value = value;
            Type = type;
        }

        public String Key { get; set; }
        public String Value { get; set; }
        public String Type { get; set; }
    }
}
