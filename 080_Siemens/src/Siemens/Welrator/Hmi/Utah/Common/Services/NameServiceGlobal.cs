namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The name rules that hold for all objects, whatever their type.
	/// </summary>
	public static class NameServiceGlobal
	{
		/// <summary>The characters an object name may not hold (those of paths and quoting).</summary>
		public static char[] DeadCharacters
		{
			get { return new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }; }
		}
	}
}
