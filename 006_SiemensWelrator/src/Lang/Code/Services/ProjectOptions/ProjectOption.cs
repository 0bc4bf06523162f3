namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions
{
	/// <summary>
	/// Identifies a project option holding values of type <typeparamref name="T"/>.
	/// </summary>
	public class ProjectOption<T>
	{
		/// <summary>
		/// Gets the key of the option.
		/// </summary>
		public string Key { get; }

		/// <summary>
		/// The key is not checked here; an empty or null key is rejected later, when the option is
		/// used with the service.
		/// </summary>
		public ProjectOption(string key)
		{
			Key = key;
		}
	}
}
