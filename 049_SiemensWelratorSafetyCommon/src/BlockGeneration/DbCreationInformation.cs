/*
 * Holds the values needed to create a data block. A base class carries folder, name, block class
 * and number, and a subclass adds header, family, author and function block. Every property is
 * settable, and the full constructor sets all of them except BlockType, which keeps its default.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal abstract class CreationInformatioBase
	{
		public IFolder Folder { get; set; }

		public string BlockName { get; set; }

		public BlockClass BlockType { get; set; }

		public int BlockNumber { get; set; }
	}

	internal class DbCreationInformation : CreationInformatioBase
	{
		public string HeaderName { get; set; }

		public string FamilyName { get; set; }

		public string Author { get; set; }

		public IFFunctionBlock CodeBlock { get; set; }

		public DbCreationInformation()
		{
		}

		public DbCreationInformation(
			IFolder folder,
			string name,
			int number,
			IFFunctionBlock fb,
			string headerName,
			string familyName,
			string author)
		{
			Folder = folder;
			BlockName = name;
			BlockNumber = number;
			CodeBlock = fb;
			Author = author;
			HeaderName = headerName;
			FamilyName = familyName;
		}
	}
}
