using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions
{
	/// <summary>
	/// This class identifies a specific <see cref="ObjectFrame.ICoreObject"/> in the project.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{Id}")]
	public class ObjectIdContext: ISerializable
	{
		/// <summary>
		/// The name of the <see cref="Id"/> attribute during (de-)serialization.
		/// </summary>
		private const string c_IdAttributeName = "Id";
		
		/// <summary>
		/// Gets the <see cref="ObjectFrame.ObjectId"/> of the <see cref="ObjectFrame.ICoreObject"/> this context object is created for.
		/// </summary>
		public ObjectId Id { get; }

		public ObjectIdContext(ObjectId objectId)
		{
			Id = objectId;
		}

		/// <summary>
		/// Deserialization constructor; it must read the same attribute name that GetObjectData
		/// writes, or stored contexts cannot be restored.
		/// </summary>
		protected ObjectIdContext(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			Id = (ObjectId) info.GetValue(c_IdAttributeName, typeof(ObjectId));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}

			info.AddValue(c_IdAttributeName, Id);
		}

		/// <summary>
		/// Hash and equality depend only on Id, so two contexts created separately for the same
		/// object select the same storage entry.
		/// </summary>
		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var other = obj as ObjectIdContext;
			// A null or foreign object is never equal, so the protected overload always receives a
			// non-null argument.
			return other != null && Equals(other);
		}

		protected bool Equals(ObjectIdContext other)
		{
			return Id.Equals(other.Id);
		}
	}
}
