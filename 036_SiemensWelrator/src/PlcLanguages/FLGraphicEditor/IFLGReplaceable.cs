namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	/// <summary>
	/// Declares if an instance is replaceable or not.
	/// </summary>
	public enum ReplaceableState
	{
		/// <summary>
		/// The object is replaceable.
		/// </summary>
		Yes,

		/// <summary>
		/// The object is not replaceable.
		/// </summary>
		No
	}

	/// <summary>
	/// Implemented by objects where replace behavior needs to be declared.
	/// </summary>
	public interface IFLGReplaceable
	{
		/// <summary>
		/// Declares if an instance is replaceable or not.
		/// </summary>
		ReplaceableState IsReplaceable
		{ get; }
	}
}
