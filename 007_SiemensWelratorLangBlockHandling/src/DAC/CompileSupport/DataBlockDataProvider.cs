using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
	/// <summary>
	/// core class for data block data provider</summary>
	/// <seealso cref="BlockDataProvider"/>
	/// <seealso cref="IDataBlockDataProvider"/>
	public class DataBlockDataProvider : BlockDataProvider, IDataBlockDataProvider
	{
		/// <summary>
		/// Gets the type of the data block. </summary>
		/// <value>
		/// The type of the data block. </value>
		public int DataBlockType { get; }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DataBlockDataProvider"/> class. </summary>
		/// <param name="dataBlockData">The data block data.</param>
		/// <seealso cref="DataBlockData"/>
		public DataBlockDataProvider(DataBlockData dataBlockData)
			:
			base(dataBlockData)
		{
			// A null argument reaches the base constructor first, which throws
			// ArgumentNullException before this dereference can fail.
			DataBlockType = dataBlockData.DataBlockType;
		}
	}
}
