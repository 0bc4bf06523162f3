using System;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
	/// <summary>
	/// core class for data block data</summary>
	public class DataBlockData : BlockData
	{
		/// <summary>
		/// Gets the data block type. </summary>
		/// <value>
		/// The data block type. </value>
		public int DataBlockType { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DataBlockData"/> class. </summary>
		/// <param name="fullyQualifiedName">Name of the fully qualified.</param>
		/// <param name="number">The number.</param>
		/// <param name="language">The language.</param>
		/// <param name="blockClass">The block class.</param>
		/// <param name="structureSignature">The structure signature.</param>
		/// <param name="structureModified">The structure modified.</param>
		/// <param name="omspTypeModified">The omsp type modified.</param>
		/// <param name="dataBlockType">Type of the data block.</param>
		/// <param name="omspTypeInfoDownloadKeys">The omsp type info download keys.</param>
		public DataBlockData(string fullyQualifiedName, int number, int language, int blockClass, ulong structureSignature, DateTime structureModified, DateTime omspTypeModified, int dataBlockType, string omspTypeInfoDownloadKeys) 
            :
			base(fullyQualifiedName, number, language, blockClass, structureSignature, structureModified, omspTypeModified, omspTypeInfoDownloadKeys)
		{
			// The base constructor runs first, so an empty name throws before this type is stored;
			// no value of dataBlockType is rejected.
			DataBlockType = dataBlockType;
		}
	}
}
