/*
 * A plain, settable implementation of ICallParameter that holds one call parameter's name,
 * operand, kind, direction and negation flag, with no logic of its own.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl
{
    internal class CallParameter : ICallParameter
    {
        public string Name { get; set; }
        public string Operand { get; set; }
        public ParameterKind ParameterKind { get; set; }
        public ParameterDirection ParameterDirection { get; set; }
        /// <summary>
        /// The type is nullable, so a parameter can carry no negation value at all, besides true or
        /// false.
        /// </summary>
        public bool? Negated { get; set; }
    }
}
