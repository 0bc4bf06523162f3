using Siemens.Automation.UI.Abstraction.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
	internal class PnDnsConfigGridAttributesProvider : IAttributesProvider
	{
		/// <summary>
		/// Row headers show a leading icon, and cells are drawn as a grid.
		/// </summary>
		public Attributes GetAttributes()
		{
			return new Attributes
			{
				// header type with leading icon
				RowHeaderStyle = RowHeaderStyle.Object,

				// all cals as configured
				DisplayStyle = DisplayStyle.Grid
			};
		}
	}
}
