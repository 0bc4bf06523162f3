using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Reads and writes an object's properties by name, with their validity, read-only state
	/// and input constraints.
	/// </summary>
	public interface IPropertyAccess
	{
		/// <summary>A property by its name (read and written as GetProperty and SetProperty do).</summary>
		object this[string propertyName] { get; set; }
		ICollection PropertyNames { get; }
		object GetProperty(string propertyName, out PropertyResults propertyResult);
		/// <summary>A property by its name; a copy of a referenced object where cloneReference is set.</summary>
		object GetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference);
		PropertyResults SetProperty(string propertyName, object propertyValue);
		IDictionary GetProperties(ICollection propertyNames, out IDictionary propertyNameResult);
		PropertyResults SetProperties(IDictionary propertyNameValue, out IDictionary propertyNameResult);
		object GetDefaultProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference);
		bool IsReadonly(string propertyName);
		bool IsValid(string propertyName);
		IUserInputConstraints GetUserInputConstraints(string propertyName);
		IDictionary InitData(Type typeToCreate, string propertyName, string filter);
	}
}
