/*
 * Read-only view of a serialized template cardinality that forwards Cardinality and Name to it on
 * each access, so changes to the wrapped object show through; the constructor throws
 * ArgumentNullException for a null container.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataImpl
{
	internal class TemplateCardinalityData : ITemplateCardinalityData
	{
        private TemplateCardinalityCurrent TemplateCardinalityCurrent { get; }

        public int Cardinality => TemplateCardinalityCurrent.Cardinality;

        public string Name => TemplateCardinalityCurrent.Name;

        public TemplateCardinalityData(TemplateCardinalityCurrent templateCardinalityCurrent)
        {
            this.TemplateCardinalityCurrent = templateCardinalityCurrent ?? throw new ArgumentNullException(nameof(templateCardinalityCurrent));
        }
    }
}
