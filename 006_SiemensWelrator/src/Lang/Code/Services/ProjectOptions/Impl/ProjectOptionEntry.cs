/*
 * Holds one option value with its key and context, as an immutable record that can also pass
 * through ISerializable-based serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	[Serializable]
	internal class ProjectOptionEntry : ISerializable
	{
		/// <summary>
		/// The option key.
		/// </summary>
		private readonly string m_Key;

		/// <summary>
		/// The context.
		/// </summary>
		private readonly object m_Context;

		/// <summary>
		/// The option value.
		/// </summary>
		private readonly object m_Value;

		/// <summary>
		/// Rejects a null or empty key and a null context or value, so every entry made through
		/// this constructor has all three parts.
		/// </summary>
		public ProjectOptionEntry(string key, object context, object value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentException(@"Value must not be null.", nameof(key));
			}

			m_Key = key;
			m_Context = context ?? throw new ArgumentNullException(nameof(context));
			m_Value = value ?? throw new ArgumentNullException(nameof(value));
		}

		/// <summary>
		/// Rebuilds an entry from the "key", "context" and "value" names written by GetObjectData;
		/// unlike the public constructor, it does not check them for null.
		/// </summary>
		protected ProjectOptionEntry(SerializationInfo info, StreamingContext context)
		{
			m_Key = info.GetString("key");
			m_Context = info.GetValue("context", typeof(object));
			m_Value = info.GetValue("value", typeof(object));
		}

		public string Key => m_Key;

		public object Context => m_Context;

		public object Value => m_Value;

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("key", Key);
			info.AddValue("context", Context);
			info.AddValue("value", Value);
		}
	}
}
