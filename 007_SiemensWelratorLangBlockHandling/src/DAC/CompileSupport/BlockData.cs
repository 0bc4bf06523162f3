using System;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
	/// <summary><br>
	/// core class for Block Data</br></summary>
	public class BlockData
	{
		/// <summary>
		///  the fully qualified name of the block</summary>
		public string FullyQualifiedName { get; }

		/// <summary>
		///  the block number</summary>
		public int Number { get; }

		/// <summary>
		///  the language of the block</summary>
		public int Language { get; }

		/// <summary>
		///  the block class</summary>
		public int BlockClass { get; }
		
		/// <summary>
		///  the structure signature of the block</summary>
		public ulong StructureSignature { get; }
		
		/// <summary>
		///  the structure modified date</summary>
		public DateTime StructureModified { get; }
		
		/// <summary>
		///  the OMSP type modified date</summary>
		public DateTime OmspTypeModified { get; }

		/// <summary>
		///  download keys for the OMSP type info</summary>
		public string OmspTypeInfoDownloadKeys { get; }

		/// <summary>
		/// Initializes a new instance of the BlockData class</summary>
		public BlockData(string fullyQualifiedName, int number, int language, int blockClass, ulong structureSignature, DateTime structureModified, DateTime omspTypeModified, string omspTypeInfoDownloadKeys)
		{
			// Only the name is checked; null download keys and default dates are stored as given,
			// so readers must not assume they are set.
			if (string.IsNullOrEmpty(fullyQualifiedName))
				throw new ArgumentException("Value cannot be null or empty.", "fullyQualifiedName");

			// All properties are get-only, so an instance never changes after construction; the
			// assignment order has no effect.
			FullyQualifiedName = fullyQualifiedName;
			Number = number;
			Language = language;
			StructureSignature = structureSignature;
			StructureModified = structureModified;
			OmspTypeModified = omspTypeModified;
			OmspTypeInfoDownloadKeys = omspTypeInfoDownloadKeys;
			BlockClass = blockClass;
		}

	}
}
