namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	/// <summary>
	/// visibility scope of an identifier 
	/// </summary>
	internal enum Scope : int
	{
		/// <summary>
		/// Default value 0, meaning no scope has been decided.
		/// </summary>
		Undef	= 0,
		Local	= 1,
		Global	= 2

	}// Scope


}
