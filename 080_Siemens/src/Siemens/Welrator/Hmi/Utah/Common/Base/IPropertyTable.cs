namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Properties read and written by name.
	/// </summary>
	public interface IPropertyTable
	{
		object this[string propertyName] { get; set; }

		/// <summary>Whether the table has the property.</summary>
		bool Contains(string propertyName);
	}
}
