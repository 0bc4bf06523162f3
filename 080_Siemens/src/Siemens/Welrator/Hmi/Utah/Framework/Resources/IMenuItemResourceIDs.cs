namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The style names of menu entries.
	/// </summary>
	public static class IMenuItemResourceIDs
	{
		/// <summary>An entry that is checked and unchecked by clicking it.</summary>
		public const string ToggleButtonString = "ToggleButton";
	}
}
