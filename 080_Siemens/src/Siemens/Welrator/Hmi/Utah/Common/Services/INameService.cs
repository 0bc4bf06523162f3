using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The project's service of names and types: which types of objects a folder can hold, the
	/// display path of an object and the files the project can open.
	/// </summary>
	public interface INameService
	{
		/// <summary>The types (System.Type) of the objects that can be created under the parent.</summary>
		IEnumerator GetValidHmiTypes(HmiObjectHandle parent);

		/// <summary>Whether an object of the type can be created under the parent.</summary>
		bool CheckIfTypeIsValid4Parent(HmiObjectHandle parent, Type hmiType);

		/// <summary>The path of folder names, as displayed, from the project down to the object.</summary>
		string GetFullDisplayPath(IHmiObject hmiObject);

		/// <summary>Whether the file's extension is one the project can open.</summary>
		bool CheckFileExtension(string fileName);

		/// <summary>Whether the name keeps the naming rules of objects of the type.</summary>
		bool CheckNameRules(string name, Type hmiType);

		/// <summary>
		/// A name for the object to be renamed to, unique among its siblings and made from the name;
		/// null where the name breaks the naming rules (e.g. holds dead characters).
		/// </summary>
		string CheckUniqueName4Rename(IHmiObject hmiObject, string name);

		/// <summary>The handle of the folder (or object) of the path (e.g. "Text Library\\Images\\"); Empty where there is none.</summary>
		HmiObjectHandle ResolvePath(string path);
	}
}
