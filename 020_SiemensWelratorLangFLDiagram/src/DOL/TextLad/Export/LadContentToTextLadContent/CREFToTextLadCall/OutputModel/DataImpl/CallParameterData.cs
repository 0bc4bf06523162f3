/*
 * Immutable-in-shape record of one call parameter: the two constructors differ only in whether the
 * parameter is identified by a name (kind forced to Name) or by a caller-chosen kind with no name.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl
{
    internal class CallParameterData : ICallParameterData
    {
        public string Name { get; }

        public string Operand { get; set; }

        public ParameterKind ParameterKind { get; }

        public ParameterDirection ParameterDirection { get; }

        /// <summary>
        /// Nullable in type, but both constructors always assign a concrete true or false.
        /// </summary>
        public bool? Negated { get; }

        public CallParameterData(string name, ParameterDirection direction, string operand, bool negated)
        {
            Name = name;
            ParameterKind = ParameterKind.Name;
            ParameterDirection = direction;
            Operand = operand;
            Negated = negated;
        }

        /// <summary>
        /// Name stays null here, so consumers must rely on ParameterKind to tell this parameter
        /// apart.
        /// </summary>
        public CallParameterData(ParameterKind kind, ParameterDirection direction, string operand, bool negated)
        {
            ParameterKind = kind;
            ParameterDirection = direction;
            Operand = operand;
            Negated = negated;
        }

    }
}
