using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The face a text manager offers the text export: which selected objects are its special
	/// folders, and the filters that choose the texts to export under a selected object. Each
	/// selector is a filter array (IMemberSelectorFilter[]) or a list of them.
	/// </summary>
	public interface IExportImportText
	{
		bool SpecialCheckIsTextObjectFolder(IHmiObject hmiObject);

		bool SpecialCheckIsUITextObjectFolder(IHmiObject hmiObject);

		bool SpecialCheckIsTemplateFolder(IHmiObject hmiObject);

		object CreateMemberSelectorForTextObjectFolder();

		object CreateMemberSelectorForUITextObjectFolder();

		object CreateMemberSelectorForTemplateFolder(IHmiFolder folder);

		object CreateMemberSelectorForIsContainerObject(IHmiObject container);

		/// <summary>The texts in the folder (and its sub folders where allLevels), at most maxCount per query.</summary>
		object CreateMemberSelectorForHmiFolder(IHmiFolder folder, bool allLevels, int maxCount);

		/// <summary>The texts of the object (by its manager and handle), at most maxCount per query.</summary>
		object CreateMemberSelectorForHmiObject(IHmiObjects manager, HmiObjectHandle handle, int maxCount);
	}
}
