/*
 * Base type for the template data containers, holding the name that each template subtype shares.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable
{
    #region TemplateBase

    internal class BaseTemplateCurrent
    {
        #region Public Properties

        public string Name { get; set; }

        #endregion Public Properties

        
    }

    #endregion TemplateBase
}
