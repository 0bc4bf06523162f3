namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Encapsulates the startup parameters.
	/// </summary>
	public interface ICommandLineArgs
	{
		//if true InvisibleUI sets editor to invisible
		bool InvisibleUI { get;}
		/// <summary>
		/// Project file path handed over at startup, read alongside ProjectNew.
		/// </summary>
		string ProjectFile { get;}
		bool ProjectNew { get; }
	}
}
