using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class Equation : IEquationData, IEquationOutput
    {
        public bool Valid { get; }

        public string EquationOfPart { get; }

        public Equation(string equationOfPart, bool valid)
        {
            // Only the text is checked; an equation marked invalid must still carry non-blank
            // text, while either value of valid is accepted.
            if (string.IsNullOrWhiteSpace(equationOfPart))
            {
                throw new ArgumentException(nameof(equationOfPart) + " must not be null, empty or whitespace!");
            }
            EquationOfPart = equationOfPart;
            Valid = valid;
        }
    }
}
