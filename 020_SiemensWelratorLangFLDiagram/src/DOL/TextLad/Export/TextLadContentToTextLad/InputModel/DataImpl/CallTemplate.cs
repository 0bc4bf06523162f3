/*
 * A plain, settable implementation of ICallTemplate that holds a name, a value, a type and the
 * DoNotWriteValue flag, with no logic of its own.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl
{
    internal class CallTemplate : ICallTemplate
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool DoNotWriteValue { get; set; }
        public string Type { get; set; }
    }
}
