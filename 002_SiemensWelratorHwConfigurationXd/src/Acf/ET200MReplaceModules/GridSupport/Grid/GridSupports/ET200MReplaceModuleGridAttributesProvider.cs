/*
 * Supplies the grid's layout attributes: no row header, and the full-border display style.
 */
using Siemens.Automation.UI.Abstraction.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules.GridSupport.Grid.GridSupports
{
    class ET200MReplaceModuleGridAttributesProvider : IAttributesProvider
    {
        public Attributes GetAttributes()
        {
            // Builds a new Attributes object on every call rather than sharing one.
            return new Attributes()
            {
                RowHeaderStyle = RowHeaderStyle.None,
                DisplayStyle = DisplayStyle.FullBorder
            };
        }
    }
}
