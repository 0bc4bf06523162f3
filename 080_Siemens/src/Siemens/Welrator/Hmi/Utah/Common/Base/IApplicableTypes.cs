using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Service of an edited object: which object types a reference property may point to, how the
	/// object picker of that property filters, browses and validates, and which editor it uses.
	/// </summary>
	public interface IApplicableTypes
	{
		IList ApplicableTypes(string propertyName);
		Type DefaultType(string propertyName);
		IHmiObjectMemberSelector GetFilter(string propertyName, Type type);
		bool GetValidationRequired(string propertyName, Type type);
		string GetEditor(string propertyName, Type type);
		bool BrowsingWithoutParentFolder(string propertyName, Type type);
		IHmiObject ParentFolder(Type type);
		bool IsArrayTagEnabled(Type type);
		bool IsStructureTagEnabled(Type type);
	}
}
