using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
	/// <summary>
	/// Interface for data block data provider</summary>
	public interface IDataBlockDataProvider : IBlockDataProvider
	{
		/// <summary>
		/// Gets the type of the data block.
		/// </summary>
		/// <value>
		/// The type of the data block.
		/// </value>
		int DataBlockType { get; }
	}
}
