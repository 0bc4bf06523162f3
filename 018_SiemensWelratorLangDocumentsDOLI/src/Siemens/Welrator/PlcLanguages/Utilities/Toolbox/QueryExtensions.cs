using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// The folder lookup the document scopes use. The public <c>QueryExtensions</c> of the PLC
	/// languages (part 036) holds the same lookup among its queries; that part builds on this one, so
	/// this part keeps its own copy, internal so that the two never meet.
	/// </summary>
	internal static class QueryExtensions
	{
		/// <summary>
		/// Gets the program units folder below a target (a software device), or <c>null</c> when it has none.
		/// </summary>
		public static ICoreObject GetProgramUnitsFolder(this ICoreObject folderParentCoreObject)
		{
			using (ICoreObjectCollection folders = folderParentCoreObject.GetLinkedObjects(FolderParentData.Folders, GetLinkedObjectsFlags.GetDestObjects))
			{
				return folders.FirstOrDefault(folder => folder.GetCoreSubtype() == "ProgramUnitsFolder");
			}
		}
	}
}
