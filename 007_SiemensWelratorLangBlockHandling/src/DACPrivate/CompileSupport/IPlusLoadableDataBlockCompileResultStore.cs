namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
	/// IPlusLoadableDataBlockCompileResultStore is an interface that represents a data block compile result store
	/// that can store compiled OMSP, retain, volatile, and classic data.
	/// </summary>
	public interface IPlusLoadableDataBlockCompileResultStore : IPlusLoadableEntityCompileResultStore
	{
		/// <summary>
		/// Sets the binary data of the compiled data block.
		/// </summary>
		/// <param name="retainData">The retain data of the data block.</param>
		/// <param name="volatileData">The volatile data of the data block.</param>
		/// <param name="classicData">The classic data of the data block.</param>
		void SetBinaryData(byte[] retainData, byte[] volatileData, byte[] classicData);
	}
}
