/*
 * Immutable pair of a template variable name and a non-negative cardinality, checked on
 * construction and readable through the input, output and part library interfaces.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class TemplateCardinalityData : ITemplateCardinalityData, ITemplateCardinalityOutput, ITemplateCardinality
    {
        #region Properties

        public int Cardinality { get; }

        public string Name { get; }

        #endregion
        /// <summary>
        /// Returns Cardinality unchanged, so the two properties always agree.
        /// </summary>
        public int Value => this.Cardinality;

        #region Constructors & Overrides

        public TemplateCardinalityData(string name, int cardinality)
        {
            // A whitespace-only name is rejected here, which is stricter than an emptiness test.
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException($"{nameof(name)} is null, empty or consists only of white-space.", nameof(name));
            }
            // Zero is allowed, while for example -1 throws an ArgumentException that names
            // cardinality.
            if(cardinality < 0)
            {
                throw new ArgumentException($"{nameof(cardinality)} must not be negative!", nameof(cardinality));
            }

            Name            = name;
            Cardinality      = cardinality;
        }

        #endregion
    }
}
