namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>How far a source object of a copy has been put in place at the target.</summary>
	public enum CopyStates
	{
		/// <summary>The target still refers to the source (the copy has not taken its place).</summary>
		NotReplaced,
		/// <summary>The copy has taken the source's place.</summary>
		Replaced
	}
}
