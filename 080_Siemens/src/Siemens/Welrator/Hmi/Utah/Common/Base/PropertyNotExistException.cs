using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object was asked for a property it does not have.
	/// </summary>
	[Serializable]
	public class PropertyNotExistException : Exception
	{
		public PropertyNotExistException()
		{
		}

		public PropertyNotExistException(string propertyName)
			: base(propertyName)
		{
		}

		protected PropertyNotExistException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
