/*
 * Holds one application-wide theme instance, created when the type loads and returned by both
 * ThemeManagerObject and IThemeManager, with VisualStyle starting as Default. Setting VisualStyle
 * to a different value stores it and calls the overridable OnVisualStyleChanged hook, while
 * assigning the current value again does nothing.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	public class ThemeManager : IThemeManager
	{
		private static ThemeManager themeManagerObject = new ThemeManager();
		private VisualStyles visualStyle;

		public static ThemeManager ThemeManagerObject
		{
			get { return themeManagerObject; }
		}

		private ThemeManager()
		{
			this.visualStyle = VisualStyles.Default;
		}

		#region Interface Methods/Properties
		public static IThemeManager IThemeManager
		{
			get { return themeManagerObject; }
		}

		public VisualStyles VisualStyle
		{
			get { return this.visualStyle; }
			set
			{
				if (this.visualStyle != value)
				{
					this.visualStyle = value;
					OnVisualStyleChanged();
				}
			}
		}

		protected virtual void OnVisualStyleChanged()
		{
		}

		public string ThemeDescription
		{
			set
			{
			}
		}

		public static IThemeMetrics IThemeMetrics
		{
			get { return null; }
		}

		public object GetRendererObject(object objToPaint)
		{
			return null;
		}

		public object GetRendererObject(System.Type typeOfRenderer)
		{
			return null;
		}
		#endregion
	}
}
