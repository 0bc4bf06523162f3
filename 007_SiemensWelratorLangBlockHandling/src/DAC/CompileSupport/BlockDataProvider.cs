using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using System;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
/// <summary>
/// BlockDataProvider is a class representing a block data provider that encapsulates the BlockData class.
/// </summary>
public class BlockDataProvider : IBlockDataProvider
	{
		/// <summary>
		/// Reads go through to the wrapped instance and nothing is copied, so the provider reports
		/// exactly what the BlockData held when it was built.
		/// </summary>
		private readonly BlockData m_BlockData;

		/// <summary>
		/// Fully qualified name of the block.
		/// </summary>
		public string FullyQualifiedName => this.m_BlockData.FullyQualifiedName;

		/// <summary>
		/// Block number.
		/// </summary>
		public int Number => this.m_BlockData.Number;

		/// <summary>
		/// Block language.
		/// </summary>
		public int Language => this.m_BlockData.Language;

		/// <summary>
		/// Structure signature of the block.
		/// </summary>
		public ulong StructureSignature => this.m_BlockData.StructureSignature;

		/// <summary>
		/// Structure modified date of the block.
		/// </summary>
		public DateTime StructureModified => this.m_BlockData.StructureModified;

		/// <summary>
		/// OMSP type modified date of the block.
		/// </summary>
		public DateTime OmspTypeModified => this.m_BlockData.OmspTypeModified;

		/// <summary>
		/// Block class.
		/// </summary>
		public int BlockClass => this.m_BlockData.BlockClass;

		/// <summary>
		/// Download keys for the OMSP type info.
		/// </summary>
		public string OmspTypeInfoDownloadKeys => this.m_BlockData.OmspTypeInfoDownloadKeys;

		/// <summary>
		///  Initializes a new instance of the BlockDataProvider class.
		/// </summary>
		/// <param name="blockData">Instance of the BlockData class</param>
		public BlockDataProvider(BlockData blockData)
		{
			// Checked before any property is read, because every getter forwards to m_BlockData
			// and would otherwise throw on first access rather than here.
			if (blockData == null)
				throw new ArgumentNullException("blockData");
			m_BlockData = blockData;
		}
	}
}
