using System;
using System.Collections.Generic;
using System.Globalization;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// The values an object writes when it is serialized and reads back when it is restored,
	/// by name.
	/// </summary>
	[Serializable]
	public class UtahSerializationInfo
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void AddValue(string name, object value)
		{
			this.values[name] = value;
		}

		public object GetValue(string name)
		{
			object value;
			if (!this.values.TryGetValue(name, out value))
			{
				throw new KeyNotFoundException(name);
			}
			return value;
		}

		public T GetValue<T>(string name)
		{
			return (T)this.GetValue(name);
		}

		/// <summary>The value of the name, as the type asks (converted where it is convertible).</summary>
		public object GetValue(string name, Type type)
		{
			object value = this.GetValue(name);
			return value == null || type.IsInstanceOfType(value) || !(value is IConvertible) || type.IsEnum
				? value
				: Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>Writes the value of the field (passed by reference, as the readers of the same field are).</summary>
		public void AddValue<T>(string name, ref T value)
		{
			this.values[name] = value;
		}

		public bool GetBoolean(string name)
		{
			return Convert.ToBoolean(this.GetValue(name), CultureInfo.InvariantCulture);
		}

		public int GetInt32(string name)
		{
			return Convert.ToInt32(this.GetValue(name), CultureInfo.InvariantCulture);
		}

		public long GetInt64(string name)
		{
			return Convert.ToInt64(this.GetValue(name), CultureInfo.InvariantCulture);
		}

		public string GetString(string name)
		{
			return (string)this.GetValue(name);
		}
	}
}
