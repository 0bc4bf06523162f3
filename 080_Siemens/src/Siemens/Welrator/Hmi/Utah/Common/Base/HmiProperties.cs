namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The persistences an object's properties are written to (named in <see cref="UtahIgnoreAttribute"/>
	/// to leave a property out of them): the system's, the user's and the plug-ins'.
	/// </summary>
	public static class HmiProperties
	{
		public const string systemPersistence = "systemPersistence";
		public const string userPersistence = "userPersistence";
		public const string pluginPersistence = "pluginPersistence";
	}
}
