using Siemens.Automation.Features;

namespace Siemens.TechTrace.Editor.Common
{
	/// <summary>
	/// Lazily created singleton for feature checks. The creation is not locked, so concurrent first
	/// access can build more than one instance.
	/// </summary>
	class AppIds : IAppIds
	{
		private static readonly IFeatureSet s_FeatureSet = FeatureSet.Current;

		/// <summary>
		/// Gets the property object value, which holds all information regarding the supported applications and features.
		/// </summary>
		public static IAppIds Instance
		{
			get
			{
				return s_Instance ?? (s_Instance = new AppIds());
			}
		}

		#region Private ctor

		private AppIds()
		{
		}

		#endregion

		public bool IsEventsUiEnabled
		{
			get
			{
				// The flag turns the view off, so the result is its inverse: the events UI is on
				// unless the flag is enabled.
				return s_FeatureSet.IsEnabled("TechTrace-Events-DisableUi") == false;
			}
		}

		private static IAppIds s_Instance;
	}
}
