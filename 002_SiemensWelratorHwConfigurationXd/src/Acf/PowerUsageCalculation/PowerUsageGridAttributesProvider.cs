using Siemens.Automation.UI.Abstraction.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
    /// <summary>
    /// The look of the power usage grid: no row headers, full borders.
    /// </summary>
    class PowerUsageGridAttributesProvider : IAttributesProvider
    {
        public Attributes GetAttributes()
        {
            return new Attributes()
            {
                RowHeaderStyle = RowHeaderStyle.None,
                DisplayStyle = DisplayStyle.FullBorder
            };
        }
    }
}
