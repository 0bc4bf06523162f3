/*
 * A named template that carries an integer cardinality, taking its name from BaseTemplateCurrent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable
{
    #region TemplateCardinality

    internal class TemplateCardinalityCurrent : BaseTemplateCurrent
    {
        #region Public Properties

        public int Cardinality { get; set; }

        #endregion Public Properties

        
    }

    #endregion
}
