/*
 * Read-only view of a serialized equation container that forwards Valid and Equation to it on each
 * access; the constructor rejects a null container, so neither property can reach a null wrapped
 * object.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
    internal class EquationData : IEquationData
    {
        private EquationContainerCurrent EquationContainerCurrent { get; }

        public bool Valid => EquationContainerCurrent.Valid;

        public string Equation => EquationContainerCurrent.Equation;

        public EquationData(EquationContainerCurrent equationContainerCurrent)
        {
            this.EquationContainerCurrent = equationContainerCurrent ?? throw new ArgumentNullException(nameof(equationContainerCurrent));
        }
    }
}
