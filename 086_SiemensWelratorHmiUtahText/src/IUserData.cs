/*
 * A dictionary with string keys whose new members hide the object-keyed IDictionary members, so
 * calls that pass a string key bind to these.
 */
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of IUserData.
	/// </summary>
	public interface IUserData : IDictionary
	{
		new object this[string key]  { get; set; }
		new void Remove(string key);
		new bool Contains(string key);
		new void Add(string key, object value);
	}
}
