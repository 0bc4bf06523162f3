using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Base class for all exceptions of the namespace.
	/// </summary>
	[Serializable]
	[PublicUse]
	public abstract class DataSourceException
		:
			Exception
	{
		// serialization key of the try later information
		private const string c_TryLaterSerializationID = "TryLater";

		// the try later information
		private readonly bool m_TryLater;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceException" /> class.
		/// </summary>
		/// <param name="tryLater">if set to <c>true</c> the operation should be tried later.</param>
		protected DataSourceException(bool tryLater)
		{
			// No message is passed to the base, so Message holds the default text of Exception;
			// TryLater is the only extra state.
			m_TryLater = tryLater;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceException" /> class.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="tryLater">if set to <c>true</c> the operation should be tried later.</param>
		protected DataSourceException(string message, bool tryLater)
			: base(message)
		{
			m_TryLater = tryLater;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceException" /> class.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="tryLater">if set to <c>true</c> the operation should be tried later.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the <paramref name="innerException" /> parameter
		/// is not null, the current exception is raised in a catch block that handles the inner exception.</param>
		protected DataSourceException(string message, bool tryLater, Exception innerException)
			: base(message, innerException)
		{
			m_TryLater = tryLater;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceException" /> class
		/// with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
		protected DataSourceException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match the one GetObjectData writes. Deserializing data without it
			// throws SerializationException, so c_TryLaterSerializationID must stay stable.
			m_TryLater = info.GetBoolean(c_TryLaterSerializationID);
		}


		/// <summary>
		/// Sets the <see cref="SerializationInfo" /> with information about the exception.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Guarded before base.GetObjectData so that a null info is reported with this message.
			if (info == null)
			{
				throw new ArgumentNullException("info",
					"The parameter must not be NULL!");
			}

			// the base must get the data
			base.GetObjectData(info, context);
			// this class must add its members
			info.AddValue(c_TryLaterSerializationID, m_TryLater);
		}

		/// <summary>
		/// Gets the try later information.
		/// </summary>
		/// <value>The try later information.</value>
		public bool TryLater
		{
			get { return m_TryLater; }
		}
	}
}
