namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage
{
	/// <summary>
	/// CallBoxUsage describes the type of callbox, i.e. the purpose the user has set for
	/// this callbox.
	/// </summary>
    public enum CallBoxUsage
	{
		/// <summary>
		/// Undef means the usage is not known yet.
		/// </summary>
		Undef,
		GlobalCall,
		LocalCall,
		FunctionCall
	}
}
