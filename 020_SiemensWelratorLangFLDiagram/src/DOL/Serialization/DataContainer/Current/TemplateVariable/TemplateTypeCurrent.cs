/*
 * A named template that carries a type from the type system with an Auto flag beside it; the name
 * comes from BaseTemplateCurrent.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable
{
    #region TemplateType

    internal class TemplateTypeCurrent : BaseTemplateCurrent
    {
        #region Public Properties

        public ISplSwType Type { get; set; }

        public bool Auto { get; set; }

        #endregion

        
    }

    #endregion
}
