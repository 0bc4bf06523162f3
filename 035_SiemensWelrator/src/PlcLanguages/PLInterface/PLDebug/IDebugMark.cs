namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// There is no code documentation yet.
    /// </summary>
    [PublicUse]
	public interface IDebugMark
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Marks MarkFlag
		{
			get; set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		IDebugMarkValue[] DebugMarkValues
		{
			// The setter replaces the whole array reference; code still holding the previous array
			// keeps reading that one.
			get; set;
		}
	}
}
