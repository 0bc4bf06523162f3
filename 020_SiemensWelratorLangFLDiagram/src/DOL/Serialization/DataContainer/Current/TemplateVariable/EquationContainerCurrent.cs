/*
 * Holds an equation text together with a flag for whether it is valid; nothing here sets or checks
 * that flag.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable
{
    #region class EquationContainer 

    internal class EquationContainerCurrent 
    {
        #region Public Properties

        public bool Valid { get; set; }

        public string Equation { get; set; }

        #endregion
    }

    #endregion
}
