/*
 * A single shared navigation manager that handles nothing: every Navigate call returns Unhandled,
 * and the private constructor keeps Instance the only object.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Navigation
{
	public sealed class NullNavigationManager : INavigationManager
	{
		public static INavigationManager Instance
		{
			get { return s_Instance; }
		}

		private static readonly INavigationManager s_Instance = new NullNavigationManager();

		NavigationResult INavigationManager.Navigate(NavigationScope scope, NavigationType type)
		{
			return NavigationResult.Unhandled;
		}

		private NullNavigationManager()
		{
			// nothing to do.
		}
	}
}
