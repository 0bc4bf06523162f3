/*
 * Exception that carries a ValidationResult, with the result's ToString text as its message. It
 * supports runtime serialization by storing the result under its property name and reading it back
 * in the private deserialization constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
	[Serializable]
	public sealed class CemModelValidationException : Exception
	{
		public ValidationResult ValidationResult { get; }

		/// <summary>
		/// The message is rendered once here from the result's current objects.
		/// </summary>
		public CemModelValidationException(ValidationResult validationResult) : base(validationResult.ToString())
		{
			ValidationResult = validationResult;
		}

		/// <summary>
		/// Builds the result from an error code and up to three context objects; the result's
		/// fourth slot stays null.
		/// </summary>
		public CemModelValidationException(ValidationError error, object object1 = null, object object2 = null, object object3 = null)
			: this(new ValidationResult(error, object1, object2, object3))
		{
		}

		CemModelValidationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match the one written in GetObjectData, or deserialization fails to
			// find the value.
			ValidationResult = (ValidationResult)info.GetValue(nameof(ValidationResult), typeof(ValidationResult));
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(nameof(ValidationResult), ValidationResult);
		}
	}
}
