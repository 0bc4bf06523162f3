using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// A grid's data was asked for something it can't do; the reason says what.
	/// </summary>
	public class DataBindingException : Exception
	{
		public enum ReasonID
		{
			KeyNotFound,
			MappingTableIndexNotFound,
			NotAllowed,
			NullReferenceOrInappropriateType,
			PROCESSING_EXCEPTION,
			ProblemsWithReferences,
			UNVALID_OPERATION
		}

		public DataBindingException(ReasonID reason)
			: this(reason.ToString(), reason)
		{
		}

		public DataBindingException(string message, ReasonID reason)
			: base(message)
		{
			this.Reason = reason;
		}

		public ReasonID Reason { get; }
	}
}
