using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Database
{
	/// <summary>
	/// Hands out numbers (or names) of a property that are unique among the objects of a type in the
	/// given folders of the project database.
	/// </summary>
	public interface IDatabaseNameService
	{
		/// <summary>
		/// The first value from startValue on, in steps of step and among at most count values, that no
		/// object in the folders has; null where there is none.
		/// </summary>
		object CreateHmiProperty(Type hmiType, string propertyName, long startValue, long step, long count, IEnumerator folders);

		/// <summary>In how many of the folders an object has the value.</summary>
		int ExistHmiProperty(Type hmiType, string propertyName, long value, IEnumerator folders);

		/// <summary>Whether an object in the folder has the value (1, else 0).</summary>
		int ExistHmiProperty(Type hmiType, string propertyName, long value, Guid folder);

		/// <summary>Frees the value in the folders; whether it was taken.</summary>
		bool FreeHmiProperty(Type hmiType, string propertyName, long value, IEnumerator folders);

		/// <summary>How many objects of the type have the name in the folder.</summary>
		int ExistHmiObjectName(Type hmiType, string name, Guid folder);

		/// <summary>Frees the names (IEnumerator of string) in the folders (of Guid) for other objects.</summary>
		bool FreeHmiObjectNames(Type hmiType, IEnumerator names, IEnumerator folders);

		bool FreeHmiObjectNames(Type hmiType, IEnumerable<string> names, IEnumerable<Guid> folders);
	}
}
