/*
 * Holds the settings for creating a code block, including the initial values passed to creation.
 * The full constructor fills the base class's folder, name, type and number, and it builds initial
 * values from the header fields. The parameterless constructor leaves every property unset,
 * InitValues included.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class BlockCreationInformation : CreationInformatioBase
	{
		public IFBlock FunctionBlock { get; set; }

		public ProgrammingLanguage ProgrammingLanguage { get; set; }

		public bool IsSafety { get; set; }

		public bool IsKnowHowProtected { get; set; }

		public NameObjectCollection InitValues { get; set; }

		public BlockCreationInformation()
		{
		}

		public BlockCreationInformation(IFolder folder, BlockClass blkType, int number, ProgrammingLanguage lang, string name, string headerName, string family, string author)
		{
			// Title and comment are passed as null, so those keys are never added; HeaderName is
			// the entry the classification decorator later extends.
			NameObjectCollection initValues = CreateBlockInitValues(null, null, author, headerName, family, lang);
			// For Hwconfig and ActiveXblock, AddEmptyUnit is left absent rather than set to true.
			if (lang != ProgrammingLanguage.Hwconfig && lang != ProgrammingLanguage.ActiveXblock)
			{
				initValues["AddEmptyUnit"] = false;
			}
			Folder = folder;
			BlockName = name;
			BlockType = blkType;
			BlockNumber = number;
			ProgrammingLanguage = lang;
			InitValues = initValues;
		}

		private NameObjectCollection CreateBlockInitValues(string title, string comment, string author, string name, string family, ProgrammingLanguage lang)
		{
			NameObjectCollection nameObjectCollection = new NameObjectCollection();
			if (title != null)
			{
				nameObjectCollection.Add("Title", title);
			}
			if (comment != null)
			{
				nameObjectCollection.Add("Comment", comment);
			}
			if (author != null)
			{
				nameObjectCollection.Add("HeaderAuthor", author);
			}
			if (name != null)
			{
				nameObjectCollection.Add("HeaderName", name);
			}
			if (family != null)
			{
				nameObjectCollection.Add("HeaderFamily", family);
			}
			// Example: author "A", header name "H" and family null give only HeaderAuthor and
			// HeaderName entries, plus TypePostfix "Safety" when IsFLanguage accepts lang.
			if (F_BlockHelper.IsFLanguage(lang))
			{
				nameObjectCollection.Add("TypePostfix", "Safety");
			}
			return nameObjectCollection;
		}
	}
}
