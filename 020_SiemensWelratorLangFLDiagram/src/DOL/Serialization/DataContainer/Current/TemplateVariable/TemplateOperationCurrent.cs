/*
 * A named template that carries an operation as text, taking its name from BaseTemplateCurrent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable
{
    #region TemplateOperation

    internal class TemplateOperationCurrent : BaseTemplateCurrent
    {
        #region Public Properties

        public string Operation { get; set; }

        #endregion Public Properties

        
    }

    #endregion
}
